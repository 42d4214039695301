/*
 * Wraps a Bluetooth fingerprint device session from the SDK behind methods that return 0 on
 * success and 1 on failure, keeping the message for getLastError. Calls must follow an order: Init
 * finds the default Bluetooth adapter, InitBCDevice picks a paired device by name, and
 * StartReceiving creates and starts the session and routes captures to a receiver. The remaining
 * queries and configuration calls need that session. Deinit stops the session and drops the device
 * and adapter, so Init is needed again afterwards. Every method catches exceptions and turns them
 * into an error message instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.Util;
using Android.Bluetooth;
using Com.Mmm.Cogent.Androidsdk.BC;

namespace Stuff
{
    class BlueCheckCamera
    {
        /// <summary>
        /// Holds the most recent failure text. Success does not clear it, so it is only meaningful
        /// right after a call returned 1.
        /// </summary>
        private string m_sLastError = string.Empty;
        private BluetoothAdapter m_oAdapter = null;
        private BluetoothDevice m_oDevice = null;
        /// <summary>
        /// Session object: null until StartReceiving builds it, and null again after Deinit. Most
        /// methods refuse to run while it is null.
        /// </summary>
        private BlueCheck m_oBC = null;
        /// <summary>
        /// Set by Init and passed to the session constructor in StartReceiving.
        /// </summary>
        private bool m_bBC2Mode = false;
        public string getLastError()
        {
            return m_sLastError;
        }
        public int Init(bool bBC2Mode)
        {
            try
            {
                m_oAdapter = BluetoothAdapter.DefaultAdapter;
                if (m_oAdapter == null)
                {
                    m_sLastError = "Device does not support Bluetooth."; 
                    return 1;
                }
                // The mode is stored only once an adapter has been found, so a failed Init keeps
                // the previous mode.
                m_bBC2Mode = bBC2Mode;
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (BlueCheckCamera.Init): " + ex.Message;
                return 1;
            }
            return 0;
        }
        public int Deinit()
        {
            try
            {
                if (m_oBC != null)
                {
                    // Stopped before the reference is dropped; a later StartReceiving then builds
                    // a fresh session.
                    m_oBC.Stop();
                    m_oBC = null;
                }
                m_oDevice = null;
                m_oAdapter = null;
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (BlueCheckCamera.Deinit): " + ex.Message;
                return 1;
            }
            return 0;
        }
        public int IsConnected(ref bool bIsConnected)
        {
            try
            {
                // Without a session the method still succeeds and reports not connected, unlike
                // the other queries, which fail.
                bIsConnected = false;
                if (m_oBC != null)
                {
                    bIsConnected = m_oBC.IsConnected;
                }
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (BlueCheckCamera.IsConnected): " + ex.Message;
                return 1;
            }
            return 0;
        }
        public int GetFirmwareVersion(ref string sFirmwareVersion)
        {
            try
            {
                sFirmwareVersion = string.Empty;
                if (m_oBC == null)
                {
                    m_sLastError = "BlueCheck not inited.";
                    return 1;
                }
                sFirmwareVersion = m_oBC.FirmwareVersion;
                // A null version counts as a failure, and the ref argument is left null in that
                // case.
                if (sFirmwareVersion == null)
                {
                    m_sLastError = "Firmware Version not returned.";
                    return 1;
                }
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (BlueCheckCamera.GetFirmwareVersion): " + ex.Message;
                return 1;
            }
            return 0;
        }
        public int GetImage(ref byte[] oImage)
        {
            try
            {
                if (m_oBC == null)
                {
                    m_sLastError = "BlueCheck not inited.";
                    return 1;
                }
                // Takes the finger the session currently holds and copies its WSQ image bytes into
                // a new array for the caller.
                Com.Mmm.Cogent.Androidsdk.BC.Finger oFinger = m_oBC.SynchronousFinger;
                if (oFinger == null)
                {
                    m_sLastError = "Finger image not returned (SyncFing)";
                    return 1;
                }
                oImage = oFinger.MAnbWSQImage.ToArray();
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (BlueCheckCamera.GetImage): " + ex.Message;
                return 1;
            }
            return 0;
        }
        public int IsCancelled(ref bool bCancelled)
        {
            try
            {
                bCancelled = false;
                if (m_oBC == null)
                {
                    m_sLastError = "BlueCheck not inited.";
                    return 1;
                }
                // Cancelled means either the session is no longer started, or a finger came back
                // with no WSQ image. A started session with no finger yet counts as not cancelled.
                if (m_oBC.IsStarted == false)
                {
                    bCancelled = true;
                }
                else
                {
                    Com.Mmm.Cogent.Androidsdk.BC.Finger oFinger = m_oBC.SynchronousFinger;
                    if (oFinger != null)
                    {
                        if (oFinger.MAnbWSQImage == null)
                        {
                            bCancelled = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (BlueCheckCamera.IsCancelled): " + ex.Message;
                return 1;
            }
            return 0;
        }
        public int Reset()
        {
            try
            {
                if (m_oBC == null)
                {
                    m_sLastError = "BlueCheck not inited.";
                    return 1;
                }
                m_oBC.Reset();
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (BlueCheckCamera.Reset): " + ex.Message;
                return 1;
            }
            return 0;
        }
        public int StartReceiving(IFingersReceiver fr)
        {
            try
            {
                if (m_oDevice == null)
                {
                    m_sLastError = "Camera has not been initialized.";
                    return 1;
                }
                if (m_oBC == null || !m_oBC.IsStarted)
                {
                    // Created and started once; later calls reuse a started session and only
                    // re-point the asynchronous receiver. A session that failed to start is made
                    // again.
                    m_oBC = new BlueCheck(m_oDevice, m_bBC2Mode);
                    m_oBC.Start();
                }
                // The receiver is set on every call, so calling again with a different receiver
                // redirects later captures without restarting the session.
                m_oBC.SetAsynchronousMode(fr);
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (BlueCheckCamera.StartReceiving): " + ex.Message;
                return 1;
            }
            return 0;
        }
        public int IsBluetoothEnabled(ref bool bEnabled)
        {
            try
            {
                if (m_oAdapter == null)
                {
                    m_sLastError = "Bluetooth not inited (IsBluetoothEnabled).";
                    return 1;
                }
                // Reads the adapter's state at the time of the call; nothing is cached.
                bEnabled = m_oAdapter.IsEnabled;
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (BlueCheckCamera.IsBluetoothEnabled): " + ex.Message;
                return 1;
            }
            return 0;
        }
        public int InitBCDevice(string sDeviceId)
        {
            try
            {
                if (m_oAdapter == null)
                {
                    m_sLastError = "Bluetooth not inited (InitBCDevice).";
                    return 1;
                }
                // Cleared first so a failed lookup keeps no device from an earlier call.
                // StartReceiving then fails until a lookup succeeds.
                m_oDevice = null;
                ICollection<BluetoothDevice> pairedDevices = m_oAdapter.BondedDevices;
                if (pairedDevices.Count > 0)
                {
                    foreach (BluetoothDevice oDevice in pairedDevices)
                    {
                        string sDevice = oDevice.Name;
                        if (sDevice != null)
                        {
                            // Compares the paired device's name with the configured id, ignoring
                            // case. The first match wins, so duplicate names resolve to whichever
                            // the bonded set lists first; devices with no name are skipped.
                            if (string.Equals(sDevice, sDeviceId, StringComparison.CurrentCultureIgnoreCase))
                            {
                                m_oDevice = oDevice;
                                break;
                            }
                        }
                    }
                }
                if (m_oDevice == null)
                {
                    m_sLastError = "Unable to find configured BlueCheck device: " + sDeviceId;
                    return 1;
                }
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (BlueCheckCamera.InitBCDevice): " + ex.Message;
                return 1;
            }
            return 0;
        }
        public int GetFingerCaptureConfig(ref bool[] bCaptureConfig)
        {
            try
            {
                // Both a device and a session are required. The device check runs first, so its
                // message is reported when both are missing.
                if (m_oDevice == null)
                {
                    m_sLastError = "Camera has not been initialized.";
                    return 1;
                }
                if (m_oBC == null)
                {
                    m_sLastError = "BlueCheck not inited.";
                    return 1;
                }
                // The caller's array reference is replaced by the one the session returns, not
                // filled in place.
                bCaptureConfig = m_oBC.GetFingerCaptureConfiguration();
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (BlueCheckCamera.GetFingerCaptureConfig): " + ex.Message;
                return 1;
            }
            return 0;
        }
        public int SetFingerCaptureConfig(bool[] bCaptureConfig)
        {
            try
            {
                if (m_oDevice == null)
                {
                    m_sLastError = "Camera has not been initialized.";
                    return 1;
                }
                if (m_oBC == null)
                {
                    m_sLastError = "BlueCheck not inited.";
                    return 1;
                }
                // The caller's array is handed to the session unchanged; no length check is made
                // here.
                m_oBC.SetFingerCaptureConfiguration(bCaptureConfig);
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (BlueCheckCamera.SetFingerCaptureConfig): " + ex.Message;
                return 1;
            }
            return 0;
        }
    }
}
