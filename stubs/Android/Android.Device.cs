// Stand-in of the device side of Android for the stand-in phone (StandIn.Phone): build version,
// power, battery, connectivity, Wi-Fi, telephony, Bluetooth, settings, sound, vibration, logging,
// bitmaps and the resource id manager, all on the device state the phone was started with.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace Android
{
    internal class RootPlaceholder
    {
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    /// <summary>Posted work runs on the phone's UI thread between commands.</summary>
    public class Handler : Java.Lang.Object
    {
        public bool Post(Action action)
        {
            Phone.Post(action);
            return true;
        }
    }

    public enum BuildVersionCodes
    {
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)int.Parse(Phone.Get("sdk"));
        }
    }

    public static class BatteryManager
    {
        public const string ExtraStatus = "status";
        public const string ExtraPlugged = "plugged";
    }

    public enum BatteryStatus
    {
        Charging = 2,
        Full = 5
    }

    public enum BatteryPlugged
    {
        Ac = 1,
        Usb = 2,
        Wireless = 4
    }

    public class PowerManager : Java.Lang.Object
    {
        public bool IsPowerSaveMode => Phone.Get("powersave") == "true";
    }

    public class Vibrator : Java.Lang.Object
    {
        public void Vibrate(long milliseconds)
        {
            Phone.Print("vibrate: " + milliseconds + " ms");
        }
    }
}

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public static class ResourceIdManager
    {
        static bool s_bUpdated;

        /// <summary>Calls the launched app's Resource.UpdateIdValues() once.</summary>
        public static void UpdateIdValues()
        {
            if (s_bUpdated || Phone.App == null)
            {
                return;
            }
            s_bUpdated = true;
            Phone.App.GetTypes().First(t => t.Name == "Resource" && t.GetMethod("UpdateIdValues") != null).GetMethod("UpdateIdValues").Invoke(null, null);
        }
    }
}

namespace Android.Net
{
    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public enum State
        {
            Connecting,
            Connected,
            Suspended,
            Disconnecting,
            Disconnected,
            Unknown
        }

        State m_eState;

        internal NetworkInfo(State eState)
        {
            m_eState = eState;
        }

        public bool IsConnected => m_eState == State.Connected;

        public State GetState()
        {
            return m_eState;
        }
    }

    /// <summary>The mobile data switch that ConnectivityManager keeps in its private mService.</summary>
    internal class ConnectivityServiceBinder : Java.Lang.Object
    {
        void setMobileDataEnabled(bool enabled)
        {
            Phone.Set("mobiledata", enabled ? "true" : "false");
        }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        ConnectivityServiceBinder mService = new ConnectivityServiceBinder();

        public NetworkInfo GetNetworkInfo(ConnectivityType networkType)
        {
            if (networkType == ConnectivityType.Wifi)
            {
                return new NetworkInfo(Enum.Parse<NetworkInfo.State>(Phone.Get("wifi.state")));
            }
            return new NetworkInfo(getMobileDataEnabled() && Phone.Get("airplane") == "0" ? NetworkInfo.State.Connected : NetworkInfo.State.Disconnected);
        }

        public NetworkInfo ActiveNetworkInfo => new[] { ConnectivityType.Wifi, ConnectivityType.Mobile }
            .Select(GetNetworkInfo).FirstOrDefault(n => n.IsConnected);

        public bool getMobileDataEnabled()
        {
            return Phone.Get("mobiledata") == "true";
        }
    }

    public class Uri : Java.Lang.Object
    {
        string m_sUri;

        public static Uri Parse(string uriString)
        {
            return new Uri { m_sUri = uriString };
        }

        public override string ToString()
        {
            return m_sUri;
        }
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        public bool IsWifiEnabled => Phone.Get("wifi.enabled") == "true";

        /// <summary>On makes Wi-Fi enabled and connected; off makes it disabled and disconnected.</summary>
        public bool SetWifiEnabled(bool enabled)
        {
            Phone.Set("wifi.enabled", enabled ? "true" : "false");
            // Wi-Fi becomes connected at once in this stub, unlike Android, where the radio turns
            // on and joins a network asynchronously, if it joins one at all.
            Phone.Set("wifi.state", enabled ? "Connected" : "Disconnected");
            return true;
        }
    }
}

namespace Android.Telephony
{
    [Flags]
    public enum PhoneStateListenerFlags
    {
        SignalStrengths = 256
    }

    public class SignalStrength : Java.Lang.Object
    {
        string m_sText;

        internal SignalStrength(string sText)
        {
            m_sText = sText;
        }

        public override string ToString()
        {
            return m_sText;
        }
    }

    public class PhoneStateListener : Java.Lang.Object
    {
        public virtual void OnSignalStrengthsChanged(SignalStrength signalStrength)
        {
        }
    }

    /// <summary>The telephony service that TelephonyManager hands out by its private getITelephony.</summary>
    internal class TelephonyServiceBinder : Java.Lang.Object
    {
        bool enableDataConnectivity()
        {
            Phone.Set("mobiledata", "true");
            return true;
        }

        bool disableDataConnectivity()
        {
            Phone.Set("mobiledata", "false");
            return true;
        }
    }

    public class TelephonyManager : Java.Lang.Object
    {
        /// <summary>Registers the listener and posts the current signal strength to it.</summary>
        public void Listen(PhoneStateListener listener, PhoneStateListenerFlags events)
        {
            // The events flags are ignored in this stub, so a call with no flags still registers
            // the listener and posts a callback, unlike Android, where listening for nothing
            // removes the listener.
            Phone.Listeners.Add(listener);
            SignalStrength oStrength = new SignalStrength(Phone.Get("signal"));
            Phone.Post(() => listener.OnSignalStrengthsChanged(oStrength));
        }

        TelephonyServiceBinder getITelephony()
        {
            return new TelephonyServiceBinder();
        }
    }
}

namespace Android.Bluetooth
{
    public class BluetoothDevice : Java.Lang.Object
    {
        internal BluetoothDevice(string sName)
        {
            Name = sName;
        }

        public string Name { get; }
    }

    public class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";

        /// <summary>Null when the device has no adapter (bluetooth=none).</summary>
        public static BluetoothAdapter DefaultAdapter => Phone.Get("bluetooth") == "none" ? null : new BluetoothAdapter();

        public bool IsEnabled => Phone.Get("bluetooth") == "on";

        public ICollection<BluetoothDevice> BondedDevices => (Phone.Get("bluetooth.bonded") ?? "")
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(s => new BluetoothDevice(s)).ToList();

        /// <summary>
        /// Enable and Disable change the state at once in this stub, unlike Android, where the
        /// adapter switches asynchronously and IsEnabled follows later.
        /// </summary>
        public bool Enable()
        {
            Phone.Set("bluetooth", "on");
            return true;
        }

        public bool Disable()
        {
            Phone.Set("bluetooth", "off");
            return true;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Global
        {
            public const string AirplaneModeOn = "airplane_mode_on";

            static string Key(string sName)
            {
                return sName == AirplaneModeOn ? "airplane" : sName;
            }

            public static int GetInt(Android.Content.ContentResolver cr, string name)
            {
                // A missing setting throws ArgumentException in this stub, where Android throws
                // Settings.SettingNotFoundException.
                return int.Parse(Phone.Get(Key(name)) ?? throw new ArgumentException("Setting not found: " + name));
            }

            public static bool PutInt(Android.Content.ContentResolver cr, string name, int value)
            {
                // Any value is written in this stub, unlike Android, where changing Global
                // settings needs a system permission and an ordinary app gets a SecurityException.
                Phone.Set(Key(name), value.ToString());
                return true;
            }
        }
    }
}

namespace Android.Media
{
    public enum Stream
    {
        Music = 3
    }

    public enum ChannelOut
    {
        Mono = 4
    }

    public enum Encoding
    {
        Pcm16bit = 2
    }

    public enum AudioTrackMode
    {
        Static = 0
    }

    public enum RingtoneType
    {
        Notification = 2
    }

    /// <summary>
    /// A static track holds at most the buffer size it was given. Playing is instant: a marker
    /// within the written frames (16-bit mono, 2 bytes each) is reached on the UI thread.
    /// </summary>
    public class AudioTrack : Java.Lang.Object
    {
        int m_iSampleRate;
        int m_iBufferSize;
        int m_iWritten;
        int m_iMarker;

        public event EventHandler MarkerReached;

        public AudioTrack(Stream streamType, int sampleRateInHz, ChannelOut channelConfig, Encoding audioFormat, int bufferSizeInBytes, AudioTrackMode mode)
        {
            m_iSampleRate = sampleRateInHz;
            m_iBufferSize = bufferSizeInBytes;
        }

        public int Write(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            // Only the byte count is kept; the data and the offset are ignored in this stub.
            m_iWritten = Math.Min(sizeInBytes, m_iBufferSize);
            return m_iWritten;
        }

        public void SetNotificationMarkerPosition(int markerInFrames)
        {
            m_iMarker = markerInFrames;
        }

        public void Play()
        {
            Phone.Print("audio: " + m_iWritten + " bytes at " + m_iSampleRate + " Hz");
            if (m_iMarker > 0 && m_iMarker <= m_iWritten / 2)
            {
                Phone.Post(() => MarkerReached?.Invoke(this, EventArgs.Empty));
            }
        }

        public void Release()
        {
            Phone.Print("audio: released");
        }
    }

    public class Ringtone : Java.Lang.Object
    {
        internal Android.Net.Uri m_oUri;

        public void Play()
        {
            Phone.Print("ringtone: " + m_oUri);
        }
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type)
        {
            return Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant() + "_sound");
        }

        public static Ringtone GetRingtone(Android.Content.Context context, Android.Net.Uri ringtoneUri)
        {
            return new Ringtone { m_oUri = ringtoneUri };
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            Console.Error.WriteLine("D/" + tag + ": " + msg);
            // Returns 0 in this stub, where Android returns the number of bytes written.
            return 0;
        }
    }
}

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        public enum Config
        {
            Argb8888
        }

        int[] m_aiPixels;

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>A new bitmap is white.</summary>
        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            // In this stub the config is ignored and the pixels start opaque, unlike Android,
            // where a new ARGB_8888 bitmap starts fully transparent.
            return new Bitmap { Width = width, Height = height, m_aiPixels = Enumerable.Repeat(-1, width * height).ToArray() };
        }

        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (int iRow = 0; iRow < height; iRow++)
            {
                Array.Copy(m_aiPixels, (y + iRow) * Width + x, pixels, offset + iRow * stride, width);
            }
        }
    }
}

namespace Android.Graphics.Pdf { internal class PdfPlaceholder { } }
namespace Android.Text { internal class TextPlaceholder { } }
namespace Android.Nfc { internal class NfcPlaceholder { } }
namespace Android.Nfc.Tech { internal class TechPlaceholder { } }
namespace Android.Telecom { internal class TelecomPlaceholder { } }
namespace Android.Renderscripts { internal class RenderscriptPlaceholder { } }
namespace Android.Hardware.Fingerprints { internal class FingerprintPlaceholder { } }
