// Stand-in of the BlueCheck SDK (Com.Mmm.Cogent.Androidsdk.BC): the scanner is a device, not
// rebuilt. A started scanner takes the fingers the phone's `scan FILE...` command gives it, one
// finger a WSQ file, and hands them to its asynchronous receiver from its own thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Bluetooth;
using StandIn;

namespace Com.Mmm.Cogent.Androidsdk.BC
{
    public interface IFingersReceiver : Android.Runtime.IJavaObject
    {
        void ReceiveFingers(IList<Finger> fingers);
    }

    public class Finger : Java.Lang.Object
    {
        public byte[] MAnbWSQImage { get; internal set; }
    }

    public class BlueCheck : Java.Lang.Object
    {
        internal static BlueCheck Current;
        BluetoothDevice m_oDevice;
        IFingersReceiver m_oReceiver;
        bool[] m_abCaptureConfig = new bool[10];

        public BlueCheck(BluetoothDevice device, bool bc2Mode)
        {
            m_oDevice = device;
        }

        public bool IsConnected { get; private set; }
        public bool IsStarted { get; private set; }
        public string FirmwareVersion { get; private set; }
        public Finger SynchronousFinger { get; private set; }

        /// <summary>Connects over Bluetooth: refused when Bluetooth is off or the device is not bonded.</summary>
        public void Start()
        {
            if (!BluetoothAdapter.DefaultAdapter?.IsEnabled ?? true)
            {
                throw new Java.IO.IOException("Bluetooth is off");
            }
            if (!BluetoothAdapter.DefaultAdapter.BondedDevices.Any(d => d.Name == m_oDevice.Name))
            {
                throw new Java.IO.IOException("read failed, socket might closed or timeout");
            }
            IsConnected = true;
            IsStarted = true;
            FirmwareVersion = Phone.Get("bluecheck.firmware");
            Current = this;
        }

        public void Stop()
        {
            IsConnected = false;
            IsStarted = false;
        }

        public void Reset()
        {
            SynchronousFinger = null;
        }

        /// <summary>A receiver whose handle is zero reaches the SDK as a null Java reference.</summary>
        public void SetAsynchronousMode(IFingersReceiver receiver)
        {
            m_oReceiver = receiver == null || receiver.Handle == IntPtr.Zero ? null : receiver;
        }

        public bool[] GetFingerCaptureConfiguration()
        {
            return m_abCaptureConfig;
        }

        public void SetFingerCaptureConfiguration(bool[] config)
        {
            m_abCaptureConfig = config;
        }

        internal void Scan(string[] asFiles)
        {
            List<Finger> oFingers = asFiles.Select(s => new Finger { MAnbWSQImage = File.ReadAllBytes(s) }).ToList();
            SynchronousFinger = oFingers.FirstOrDefault();
            m_oReceiver?.ReceiveFingers(oFingers);
        }
    }
}
