/*
 * Persists the app's settings in one private SharedPreferences file, with a typed get/put pair for
 * each setting. Getters read straight from the store and return a fixed default when a key was
 * never written. Setters stage one value on a shared editor and commit it at once, so each put is
 * written before it returns. The class keeps no cached copy, so several instances over the same
 * context see each other's committed writes.
 */
using System;
using System.Text;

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
    class AppPreferences
    {
        /// <summary>
        /// The key strings are the names stored on disk. Changing one leaves earlier saved values
        /// under the old name, and the getter falls back to its default.
        /// </summary>
        private static String KEY_APPNAME = "AppName";
        private static String KEY_DEVICEID = "DeviceId";
        private static String KEY_DEVICETYPE = "DeviceType";
        private static String KEY_MACHINE = "Machine";
        private static String KEY_MACHINETYPE = "MachineType";
        private static String KEY_URL = "URL";
        private static String KEY_REGISTRATIONCHECKED = "RegistrationChecked";
        private static String KEY_TEXTBLOBSIZE = "TextBlobSize";
        private static String KEY_CAPTUREASSOCIATIONPHOTO = "CaptureAssociationPhoto";
        /// <summary>
        /// The stored name differs from the constant's name. Lookups go by the string, so it must
        /// stay as it is to read existing data.
        /// </summary>
        private static String KEY_LOGONFINGER = "UserVerifyFinger";
        private static String KEY_FINGERS = "Fingers";
        private static String KEY_RETENTION = "Retention";
        private static String KEY_FPCAPTUREBEEP = "FPCaptureBeep";
        private static String KEY_FPCAPTUREVIBRATE = "FPCaptureVibrate";
        private static String KEY_FPCAPTUREAUTONEXT = "FPCaptureAutoNext";
        private static String KEY_LASTUSERNAME = "LastUsername";
        private static String KEY_RESPONSEBEEP = "ResponseBeep";
        private static String KEY_RESPONSEVIBRATE = "ResponseVibrate";
        private static String KEY_SCANNERSDK = "ScannerSDK";
        /// <summary>
        /// Stored under its own string, separate from the photo flag's key.
        /// </summary>
        private static String KEY_CAPTUREASSOCIATION = "CaptureAssociationData";
        /// <summary>
        /// Name of the preferences file; every instance opened with it shares the same stored
        /// values.
        /// </summary>
        private static String APP_PREFS = "Stuff.AppPreferences";
        private Android.Content.ISharedPreferences m_oSharedPreferences;
        /// <summary>
        /// One editor is made in the constructor and reused by every setter. Each setter commits
        /// right after its single put, so no change stays pending between calls.
        /// </summary>
        private Android.Content.ISharedPreferencesEditor m_oEditor;
        public AppPreferences(Android.Content.Context context)
        {
            // Private mode keeps the file readable only by this app.
            m_oSharedPreferences = context.GetSharedPreferences(APP_PREFS,
            Android.Content.FileCreationMode.Private);
            m_oEditor = m_oSharedPreferences.Edit();
        }
        public String getAppName()
        {
            // Returns the empty string when nothing has been stored under the key.
            return m_oSharedPreferences.GetString(KEY_APPNAME, "");
        }
        public void putAppName(String value)
        {
            m_oEditor.PutString(KEY_APPNAME, value);
            // Commit writes synchronously on the calling thread before returning; every setter
            // below follows the same put-then-commit pattern.
            m_oEditor.Commit();
        }
        public String getDeviceId()
        {
            return m_oSharedPreferences.GetString(KEY_DEVICEID, "");
        }
        public void putDeviceId(String value)
        {
            m_oEditor.PutString(KEY_DEVICEID, value);
            m_oEditor.Commit();
        }
        public String getDeviceType()
        {
            return m_oSharedPreferences.GetString(KEY_DEVICETYPE, "");
        }
        public void putDeviceType(String value)
        {
            m_oEditor.PutString(KEY_DEVICETYPE, value);
            m_oEditor.Commit();
        }
        public String getMachine()
        {
            return m_oSharedPreferences.GetString(KEY_MACHINE, "");
        }
        public void putMachine(String value)
        {
            m_oEditor.PutString(KEY_MACHINE, value);
            m_oEditor.Commit();
        }
        public String getMachineType()
        {
            return m_oSharedPreferences.GetString(KEY_MACHINETYPE, "");
        }
        public void putMachineType(String value)
        {
            m_oEditor.PutString(KEY_MACHINETYPE, value);
            m_oEditor.Commit();
        }
        public String getURL()
        {
            return m_oSharedPreferences.GetString(KEY_URL, "");
        }
        public void putURL(String value)
        {
            m_oEditor.PutString(KEY_URL, value);
            m_oEditor.Commit();
        }
        public bool getRegistrationChecked()
        {
            // False until registration has been recorded.
            return m_oSharedPreferences.GetBoolean(KEY_REGISTRATIONCHECKED, false);
        }
        public void putRegistrationChecked(bool value)
        {
            m_oEditor.PutBoolean(KEY_REGISTRATIONCHECKED, value);
            m_oEditor.Commit();
        }
        public bool getCaptureAssociationPhoto()
        {
            return m_oSharedPreferences.GetBoolean(KEY_CAPTUREASSOCIATIONPHOTO, false);
        }
        public void putCaptureAssociationPhoto(bool value)
        {
            m_oEditor.PutBoolean(KEY_CAPTUREASSOCIATIONPHOTO, value);
            m_oEditor.Commit();
        }
        public float getTextBlobSize()
        {
            // Defaults to 14.0 when unset. The value is stored as a float, so reading this key
            // with another typed getter would throw.
            return m_oSharedPreferences.GetFloat(KEY_TEXTBLOBSIZE, 14.0F);
        }
        public void putTextBlobSize(float value)
        {
            m_oEditor.PutFloat(KEY_TEXTBLOBSIZE, value);
            m_oEditor.Commit();
        }
        public String getLogonFinger()
        {
            return m_oSharedPreferences.GetString(KEY_LOGONFINGER, "");
        }
        public void putLogonFinger(String value)
        {
            m_oEditor.PutString(KEY_LOGONFINGER, value);
            m_oEditor.Commit();
        }
        public String getFingers()
        {
            return m_oSharedPreferences.GetString(KEY_FINGERS, "");
        }
        public void putFingers(String value)
        {
            m_oEditor.PutString(KEY_FINGERS, value);
            m_oEditor.Commit();
        }
        public String getRetention()
        {
            // The default is a display string, not a number; callers get exactly "10 Transactions"
            // until something else is saved.
            return m_oSharedPreferences.GetString(KEY_RETENTION, "10 Transactions");
        }
        public void putRetention(String value)
        {
            m_oEditor.PutString(KEY_RETENTION, value);
            m_oEditor.Commit();
        }
        public bool getFPCaptureBeep()
        {
            return m_oSharedPreferences.GetBoolean(KEY_FPCAPTUREBEEP, false);
        }
        public void putFPCaptureBeep(bool value)
        {
            m_oEditor.PutBoolean(KEY_FPCAPTUREBEEP, value);
            m_oEditor.Commit();
        }
        public bool getFPCaptureVibrate()
        {
            // Vibrate-on-capture defaults to on, while beep-on-capture above defaults to off.
            return m_oSharedPreferences.GetBoolean(KEY_FPCAPTUREVIBRATE, true);
        }
        public void putFPCaptureVibrate(bool value)
        {
            m_oEditor.PutBoolean(KEY_FPCAPTUREVIBRATE, value);
            m_oEditor.Commit();
        }
        public bool getFPCaptureAutoNext()
        {
            return m_oSharedPreferences.GetBoolean(KEY_FPCAPTUREAUTONEXT, true);
        }
        public void putFPCaptureAutoNext(bool value)
        {
            m_oEditor.PutBoolean(KEY_FPCAPTUREAUTONEXT, value);
            m_oEditor.Commit();
        }
        public String getLastUsername()
        {
            return m_oSharedPreferences.GetString(KEY_LASTUSERNAME, "");
        }
        public void putLastUsername(String value)
        {
            m_oEditor.PutString(KEY_LASTUSERNAME, value);
            m_oEditor.Commit();
        }
        public bool getResponseBeep()
        {
            // Both response feedback flags default to on.
            return m_oSharedPreferences.GetBoolean(KEY_RESPONSEBEEP, true);
        }
        public void putResponseBeep(bool value)
        {
            m_oEditor.PutBoolean(KEY_RESPONSEBEEP, value);
            m_oEditor.Commit();
        }
        public bool getResponseVibrate()
        {
            return m_oSharedPreferences.GetBoolean(KEY_RESPONSEVIBRATE, true);
        }
        public void putResponseVibrate(bool value)
        {
            m_oEditor.PutBoolean(KEY_RESPONSEVIBRATE, value);
            m_oEditor.Commit();
        }
        public String getScannerSDK()
        {
            // Returns "UNKNOWN" until a scanner SDK name has been stored.
            return m_oSharedPreferences.GetString(KEY_SCANNERSDK, "UNKNOWN");
        }
        public void putScannerSDK(String value)
        {
            m_oEditor.PutString(KEY_SCANNERSDK, value);
            m_oEditor.Commit();
        }
        public bool getCaptureAssociation()
        {
            // Read and written independently of the photo flag; neither setting changes the other.
            return m_oSharedPreferences.GetBoolean(KEY_CAPTUREASSOCIATION, false);
        }
        public void putCaptureAssociation(bool value)
        {
            m_oEditor.PutBoolean(KEY_CAPTUREASSOCIATION, value);
            m_oEditor.Commit();
        }
    }
}
