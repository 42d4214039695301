// Stand-in of Android.Content for the stand-in phone (StandIn.Phone): contexts and their system
// services, intents, the battery broadcast, shared preferences in <data>/shared_prefs and assets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using StandIn;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string WifiService = "wifi";
        public const string TelephonyService = "phone";
        public const string PowerService = "power";
        public const string VibratorService = "vibrator";
        public const string InputMethodService = "input_method";

        public Context ApplicationContext => Android.App.Application.Context;
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public Java.IO.File FilesDir => new Java.IO.File(Path.Combine(Phone.DataDir, "files"));
        public Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                case WifiService: return new Android.Net.Wifi.WifiManager();
                case TelephonyService: return new Android.Telephony.TelephonyManager();
                case PowerService: return new Android.OS.PowerManager();
                case VibratorService: return new Android.OS.Vibrator();
                case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                default: return null;
            }
        }

        /// <summary>A null receiver subscribes to nothing and returns the sticky battery intent.</summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            // In this stub the receiver is never registered and any filter gets an intent with the
            // battery values, unlike Android, which registers a non-null receiver for later
            // broadcasts and returns the current sticky intent for the filter, or null when there
            // is none.
            Intent oIntent = new Intent(filter.Action);
            foreach (string sKey in new[] { "status", "plugged", "level", "scale" })
            {
                oIntent.m_oExtras[sKey] = int.Parse(Phone.Get("battery." + sKey));
            }
            return oIntent;
        }

        /// <summary>
        /// Only prints in this stub, and no receiver is ever called, unlike Android, which delivers
        /// the intent to matching registered receivers.
        /// </summary>
        public void SendBroadcast(Intent intent)
        {
            Phone.Print("broadcast: " + intent.Action + string.Concat(intent.m_oExtras.Select(e => " " + e.Key + "=" + e.Value)));
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return new SharedPreferences(Path.Combine(Phone.DataDir, "shared_prefs", name + ".xml"));
        }
    }

    public class BroadcastReceiver : Java.Lang.Object
    {
    }

    public class ContentResolver
    {
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public const string ActionAirplaneModeChanged = "android.intent.action.AIRPLANE_MODE";
        internal Dictionary<string, object> m_oExtras = new Dictionary<string, object>();

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }

        public Intent PutExtra(string name, bool value)
        {
            m_oExtras[name] = value;
            return this;
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            object oValue;
            // An extra of another type throws InvalidCastException in this stub, unlike Android,
            // which logs a warning and returns the default.
            return m_oExtras.TryGetValue(name, out oValue) ? (int)oValue : defaultValue;
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action)
        {
            Action = action;
        }

        internal string Action { get; }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        bool Commit();
    }

    /// <summary>One preferences file in Android's format, read when opened and written on Commit.</summary>
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        string m_sFile;
        Dictionary<string, object> m_oValues = new Dictionary<string, object>();

        public SharedPreferences(string sFile)
        {
            m_sFile = sFile;
            if (!File.Exists(sFile))
            {
                return;
            }
            foreach (XElement e in XDocument.Load(sFile).Root.Elements())
            {
                string sName = (string)e.Attribute("name");
                switch (e.Name.LocalName)
                {
                    case "string": m_oValues[sName] = e.Value; break;
                    case "boolean": m_oValues[sName] = (bool)e.Attribute("value"); break;
                    case "float": m_oValues[sName] = float.Parse((string)e.Attribute("value"), CultureInfo.InvariantCulture); break;
                }
            }
        }

        T Get<T>(string sKey, T oDefault)
        {
            object oValue;
            return m_oValues.TryGetValue(sKey, out oValue) ? (T)oValue : oDefault;
        }

        public string GetString(string key, string defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);
        /// <summary>
        /// The editor is the preferences object itself in this stub, so a Put is visible to the
        /// getters before Commit, unlike Android, where edits stay pending until commit or apply.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        ISharedPreferencesEditor Put(string sKey, object oValue)
        {
            m_oValues[sKey] = oValue;
            return this;
        }

        public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
        public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
        public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);

        public bool Commit()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_sFile));
            new XDocument(new XElement("map", m_oValues.Select(v => v.Value is string
                ? new XElement("string", new XAttribute("name", v.Key), v.Value)
                : new XElement(v.Value is bool ? "boolean" : "float", new XAttribute("name", v.Key),
                    new XAttribute("value", Convert.ToString(v.Value, CultureInfo.InvariantCulture).ToLowerInvariant()))))).Save(m_sFile);
            return true;
        }
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        /// <summary>Opens a file of the Assets folder beside the app's assembly.</summary>
        public Stream Open(string fileName)
        {
            return File.OpenRead(Path.Combine(Path.GetDirectoryName(Phone.App.Location), "Assets", fileName));
        }
    }
}

namespace Android.Content.PM
{
    internal class PackageManagerPlaceholder
    {
    }
}
