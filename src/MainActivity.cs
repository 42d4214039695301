/*
 * Runs one Android activity whose buttons, wired by Java.Interop.Export, show and toggle device
 * state (battery, cell signal, mobile data, Wi-Fi, Bluetooth, airplane and power-save mode), load
 * a login page in a WebView, repeat a file download test on a one-second timer and drive a
 * fingerprint scanner that needs Bluetooth. OnCreate sets the process-wide HTTPS certificate
 * check, starts the timer and prepares the file paths and views the handlers use. The download
 * test only does work between two presses of its button, guarded by m_bTimerRunning and
 * m_bTimerProcessing. The scanner must be set up by btnBCA_Click, finished in OnActivityResult
 * when Bluetooth first has to be enabled, before btnBCB_Click starts capture. Captured fingers
 * reach Receiver, which posts to the UI thread and writes the first finger to files, while
 * failures collect in m_sLastError and surface as alerts, toasts or status text.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Bluetooth;
using FIO;
using Java.IO;
using Java.Lang;
using Javax.Security.Cert;
using System;
using System.Net;
using System.Threading;
using Android.Nfc;
using Android.Nfc.Tech;
using Android.Webkit;
using Android.Telecom;
using Android.Telephony;
using System.Collections.Generic;
using System.Linq;
using Debug = System.Diagnostics.Debug;
using Android.App.Job;
using Android.Hardware.Fingerprints;
using Android.Graphics;
using Android.Renderscripts;
using Android.Graphics.Pdf;
using Android.Content.Res;
using Android.Net;
using System.Net.Security;

namespace Stuff
{
    [Activity(Label = "Stuff", MainLauncher = true, Icon = "@drawable/icon")]
    public class MainActivity : Activity
    {
        /// <summary>
        /// Absolute paths under FilesDir, set in OnCreate; Receiver writes the first captured
        /// finger to them, once as WSQ bytes and once as the bitmap expanded from those bytes.
        /// </summary>
        string m_sFP1FileNameBMP = "";
        string m_sFP1FileNameWSQ = "";
        int m_iFinger1 = 7;
        string m_sAllowedFingers = "RT,RI,RM,LT,LI,LM";
        /// <summary>
        /// Created with the activity, so it binds to that thread's looper; Receiver posts through
        /// it so its work runs where views and activity fields can be touched.
        /// </summary>
        Android.OS.Handler m_oHandler = new Android.OS.Handler();

        /// <summary>
        /// Holds the latest failure message; the scanner and download paths fill it before
        /// returning a non-zero code, and their callers show it.
        /// </summary>
        string m_sLastError = "";
        TextView m_txtBatteryStatus;
        TextView m_txtCellStrength;
        TextView m_txtCellStrengths;
        TextView m_txtWifiStatus;
        TextView m_txtBluetoothStatus;
        TextView m_txtAirplaneMode;
        TextView m_txtPowersavingMode;
        TextView m_txtMobileDataStatus;
        /// <summary>
        /// Created and attached to the TelephonyManager only once, in fillCellStrength, so repeated
        /// status fills do not stack listeners.
        /// </summary>
        SignalStrengthBroadcastReceiver m_oSignalStrengthBroadcastReceiver;

        TelephonyManager m_oTelephonyManager;
        /// <summary>
        /// Assigned only in fillBluetoothStatus and read by txtBluetooth_Click, so the status must
        /// have been filled before the Bluetooth toggle can work.
        /// </summary>
        BluetoothAdapter m_oBluetoothAdapter;
        int m_iSignalStrengthCounter = 0;
        /// <summary>
        /// Counts signal-strength events since the listener was attached;
        /// HandleSignalStrengthsChanged increments it before showing it.
        /// </summary>
        int m_iSignalStrengthsCounter = 0;

        Java.IO.File m_oFilesDir;
        // BlueCheck
        BlueCheckCamera m_oBCCamera;
        /// <summary>
        /// Set to true once StartReceiving succeeds in StartCaptureBC.
        /// </summary>
        bool m_bScannerOpenBC;
        /// <summary>
        /// Request code for the Bluetooth enable prompt; OnActivityResult matches it to resume
        /// scanner setup.
        /// </summary>
        const int ACTIVITYENABLEBT = 101;
        /// <summary>
        /// Callback handed to the scanner in StartCaptureBC; it keeps the activity so each delivery
        /// can fill the activity's finger list, image fields and files.
        /// </summary>
        public class Receiver : Java.Lang.Object, Com.Mmm.Cogent.Androidsdk.BC.IFingersReceiver
        {
            // Constructor
            public Receiver()
            {
            }
            /// <summary>
            /// ReceiveFingers dereferences m_oActivity, so instances given to the scanner are built
            /// with this constructor.
            /// </summary>
            public Receiver(MainActivity oActivity)
            {
                m_oActivity = oActivity;
            }
            MainActivity m_oActivity;

            // This method receives a list of fingerprints when a scan has completed
            public void ReceiveFingers(System.Collections.Generic.IList<Com.Mmm.Cogent.Androidsdk.BC.Finger> oFingers)
            {
                // iCount is declared once per delivery, so each scan counts its fingers from zero
                // and the checks for 1 and 2 below match its first two fingers.
                int iCount = 0;

                // Need to run this on UI thread to access UI
                Action oRunnable = delegate
                {

                    // Copy list (for convenience sake)
                    m_oActivity.m_oFingers.Clear();
                    List<Com.Mmm.Cogent.Androidsdk.BC.Finger> oFingersCopy = new List<Com.Mmm.Cogent.Androidsdk.BC.Finger>();
                    foreach (Com.Mmm.Cogent.Androidsdk.BC.Finger oTempFinger in oFingers)
                    {
                        oFingersCopy.Add(oTempFinger);
                        // m_oFingers was cleared just before the loop, so after it runs the list
                        // holds only this delivery's fingers, in delivery order.
                        m_oActivity.m_oFingers.Add(oTempFinger);
                        iCount++;
                        if (iCount == 1)
                        {
                            // The first finger's WSQ bytes are copied to an array, expanded to a
                            // Bitmap and both written to the fp1 paths; write failures report
                            // through m_sLastError by ref rather than by throwing here.
                            m_oActivity.m_oWSQ1 = oTempFinger.MAnbWSQImage.ToArray();
                            m_oActivity.m_oBMP1 = Com.Integratedbiometrics.NbisUtilities.WsqUtilities.Expand(m_oActivity.m_oWSQ1);
                            Common.writeFile(m_oActivity.m_sFP1FileNameWSQ, m_oActivity.m_oWSQ1, ref m_oActivity.m_sLastError);
                            Common.writeBitmapFile(m_oActivity.m_sFP1FileNameBMP, m_oActivity.m_oBMP1, ref m_oActivity.m_sLastError);
                        }
                        if (iCount == 2)
                        {
                            // The second finger is kept in memory only; no file is written for it,
                            // and fingers after the second are listed but not imaged.
                            m_oActivity.m_oWSQ2 = oTempFinger.MAnbWSQImage.ToArray();
                            m_oActivity.m_oBMP2 = Com.Integratedbiometrics.NbisUtilities.WsqUtilities.Expand(m_oActivity.m_oWSQ2);
                        }
                    }
                };
                // Post only queues the delegate, so ReceiveFingers returns at once and the
                // copying, expansion and file writes happen later on the handler's thread.
                m_oActivity.m_oHandler.Post(oRunnable);
            }
        }
        /// <summary>
        /// Its text is the device ID passed to InitBCDevice, both in btnBCA_Click and when setup
        /// resumes in OnActivityResult.
        /// </summary>
        EditText m_oTextDeviceID;
        List<Com.Mmm.Cogent.Androidsdk.BC.Finger> m_oFingers = new List<Com.Mmm.Cogent.Androidsdk.BC.Finger>();
        bool m_bConfigurationChanges;

        /// <summary>
        /// Images from the latest delivery: the WSQ arrays are the compressed fingers and the
        /// bitmaps are what Expand produced from them.
        /// </summary>
        byte[] m_oWSQ1;
        Bitmap m_oBMP1;
        byte[] m_oWSQ2;
        Bitmap m_oBMP2;

        /// <summary>
        /// Must run before any handler: it creates the timer, the file paths and every view field
        /// the click and status methods read.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Process-wide: HTTP requests send their body without first waiting for a 100-Continue
            // reply from the server.
            ServicePointManager.Expect100Continue = false;
            // A server certificate is accepted only when .NET reports no SSL policy errors; the
            // callback is set on ServicePointManager, so it applies to every request the process
            // makes.
            RemoteCertificateValidationCallback v = (message, cert, chain, errors) => errors == SslPolicyErrors.None;
            ServicePointManager.ServerCertificateValidationCallback = v;


            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.Main);

            // The timer fires at once and then every 1000 ms for the activity's life, but
            // TimerProcess returns immediately until btnDownloadTest_Click sets m_bTimerRunning.
            m_oTimer = new Timer(TimerProcess, null, 0, 1000);

            // FilesDir is the app's private storage; Mkdirs makes sure the directory exists before
            // fp1.bmp and fp1.wsq are written there.
            m_oFilesDir = FilesDir;
            if (!m_oFilesDir.Exists())
            {
                m_oFilesDir.Mkdirs();
            }

            m_sFP1FileNameBMP = new Java.IO.File(m_oFilesDir, "fp1.bmp").AbsolutePath;
            m_sFP1FileNameWSQ = new Java.IO.File(m_oFilesDir, "fp1.wsq").AbsolutePath;

            m_txtBatteryStatus = FindViewById<TextView>(Resource.Id.txtBatteryStatus);
            m_txtMobileDataStatus = FindViewById<TextView>(Resource.Id.txtMobileDataStatus);
            m_txtCellStrength = FindViewById<TextView>(Resource.Id.txtCellStrength);
            m_txtCellStrengths = FindViewById<TextView>(Resource.Id.txtCellStrengths);

            m_txtWifiStatus = FindViewById<TextView>(Resource.Id.txtWifiStatus);
            m_txtBluetoothStatus = FindViewById<TextView>(Resource.Id.txtBluetoothStatus);
            m_txtAirplaneMode = FindViewById<TextView>(Resource.Id.txtAirplaneMode);
            m_txtPowersavingMode = FindViewById<TextView>(Resource.Id.txtPowersavingMode);

            m_oTextDeviceID = FindViewById<EditText>(Resource.Id.txtDeviceID);

            // Both WebViews get JavaScript and the same WebViewClient subclass so pages load
            // inside the views rather than leaving the app.
            m_wvADFSLogin = FindViewById<WebView>(Resource.Id.wvADFSLogin);
            m_wvADFSLogout = FindViewById<WebView>(Resource.Id.wvADFSLogout);

            m_wvADFSLogin.Settings.JavaScriptEnabled = true;
            m_wvADFSLogout.Settings.JavaScriptEnabled = true;
            m_wvADFSLogin.SetWebViewClient(new ADFSLoginWebViewClient());
            m_wvADFSLogout.SetWebViewClient(new ADFSLoginWebViewClient());

            // Each view clears cache, history and content and turns off caching and saving of form
            // data and passwords, so a login starts without earlier state; WebStorage.Instance is
            // shared, so its DeleteAllData runs for both views alike.
            m_wvADFSLogin.ClearCache(true);
            m_wvADFSLogin.ClearHistory();
            m_wvADFSLogin.ClearView();
            WebStorage.Instance.DeleteAllData();
            m_wvADFSLogin.Settings.CacheMode = CacheModes.NoCache;
            m_wvADFSLogin.Settings.SaveFormData = false;
            m_wvADFSLogin.Settings.SavePassword = false;
            m_wvADFSLogin.Settings.SetAppCacheEnabled(false);


            m_wvADFSLogout.ClearCache(true);
            m_wvADFSLogout.ClearHistory();
            m_wvADFSLogout.ClearView();
            Android.Webkit.WebStorage.Instance.DeleteAllData();
            m_wvADFSLogout.Settings.CacheMode = CacheModes.NoCache;
            m_wvADFSLogout.Settings.SaveFormData = false;
            m_wvADFSLogout.Settings.SavePassword = false;
            m_wvADFSLogout.Settings.SetAppCacheEnabled(false);

            Common.logMsg("OnCreate");
        }
        /// <summary>
        /// Asks for confirmation instead of closing at once; only OK calls doFinish, and Cancel
        /// leaves the activity running.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                new Android.App.AlertDialog.Builder(this)
                    .SetTitle("Exit " + Common.getAppName(this) + "?")
                    .SetPositiveButton("OK", (senderAlert, args) =>
                    {
                        doFinish();
                    })
                    .SetNegativeButton("Cancel", (senderAlert, args) =>
                    {
                    })
                    .Show();
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (" + System.Reflection.MethodBase.GetCurrentMethod().Name + "): " + ex.Message;
                Common.makeAlert(this, Common.getAppName(this), m_sLastError);
            }
        }
        /// <summary>
        /// Clearing m_bTimerRunning first makes any tick that fires before the activity is gone
        /// return without starting a download.
        /// </summary>
        void doFinish()
        {
            try
            {
                m_bTimerRunning = false;

                this.Finish();
                return;
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (" + System.Reflection.MethodBase.GetCurrentMethod().Name + "): " + ex.Message;
                Common.makeAlert(this, Common.getAppName(this), m_sLastError);
            }
        }

        [Java.Interop.Export]
        public void btnADFSLogin_Click(View view)
        {
            // Builds the login URL, shows it in a toast and swaps the views so only m_wvADFSLogin
            // is visible while it loads.
            Common.logMsg("btnADFSLogin_Click");

            string sAgencyId = "TODO";
            string sURL = "https://mobile.agency.example/adfslogon/adfslogon.aspx?AID=XXXX";

            string sADFS = sURL.Replace("XXXX", sAgencyId);

            // DateTime.Now.Ticks is appended, so each press requests a URL that differs from the
            // previous one.
            string sADFS2 = sADFS + "&timestamp=" + DateTime.Now.Ticks;

            Common.makeToast(this, "ADFS URL: " + sADFS2, ToastLength.Long);

            Common.setVisible(this, m_wvADFSLogin, true);
            Common.setVisible(this, m_wvADFSLogout, false);
            m_wvADFSLogin.LoadUrl(sADFS2);

        }
        [Java.Interop.Export]
        public void btnADFSLogout_Click(View view)
        {
            // Removes all, session and expired cookies and flushes the store, ending any session
            // the login page set; neither WebView is loaded or shown here.
            Common.logMsg("btnADFSLogout_Click");
            CookieManager cm = CookieManager.Instance;
            cm.RemoveAllCookie();
            cm.RemoveSessionCookie();
            cm.RemoveExpiredCookie();
            cm.Flush();

        }

        /// <summary>
        /// Number of successful tests since the last start; it appears in the toast after each one.
        /// </summary>
        private int m_iNumDownloadTests = 0;
        private DateTime m_dtDownloadTestStart;
        private DateTime m_dtDownloadTestEnd;
        /// <summary>
        /// m_bTimerRunning is the on/off switch set by the button; m_bTimerProcessing stops a tick
        /// from starting while the previous download is still running.
        /// </summary>
        private bool m_bTimerRunning;
        private bool m_bTimerProcessing;
        private System.Threading.Timer m_oTimer;
        private WebView m_wvADFSLogin;
        private WebView m_wvADFSLogout;

        /// <summary>
        /// Timer callback on a thread-pool thread: when the test is on and idle it runs one
        /// download, times it and toasts either the running count and duration or the error.
        /// </summary>
        private void TimerProcess(object state)
        {
            string sProcedureName = "a";
            int iRetVal;

            // Ticks arrive every second whatever a download takes, so a tick that finds a run in
            // progress is skipped rather than overlapping it.
            if (m_bTimerProcessing)
            {
                return;
            }
            if (!m_bTimerRunning)
            {
                return;
            }

            // Set before the try and cleared on every exit path below, so one failure does not
            // block all later ticks.
            m_bTimerProcessing = true;
            try
            {
                m_dtDownloadTestStart = DateTime.Now;
                iRetVal = doDownloadTest();
                // A failed download is toasted with m_sLastError and not counted, so the count
                // only covers successful runs.
                if (iRetVal != 0)
                {
                    Common.makeToast(this, m_sLastError);
                    m_bTimerProcessing = false;
                    return;
                }
                m_dtDownloadTestEnd = DateTime.Now;
                m_iNumDownloadTests++;
                // Whole seconds, truncated: a download from 10:00:00.2 to 10:00:02.9 lasts 2.7 s
                // and is shown as 2.
                int iTestDuration = (int)(m_dtDownloadTestEnd - m_dtDownloadTestStart).TotalSeconds;
                string sTotal = m_iNumDownloadTests.ToString() + " download test(s) complete" + System.Environment.NewLine + System.Environment.NewLine + iTestDuration.ToString() + " seconds last download";
                Common.makeToast(this, sTotal);
            }
            catch (System.Exception exR)
            {
                // An exception is recorded in m_sLastError with the method name but is not
                // toasted, unlike a non-zero result from doDownloadTest.
                m_sLastError = "Error (" + System.Reflection.MethodBase.GetCurrentMethod().Name + "." + sProcedureName + "): " + exR.Message;
                m_bTimerProcessing = false;
                return;
            }
            m_bTimerProcessing = false;
            return;
        }

        /// <summary>
        /// Toggles the timer-driven download test and relabels the button to match.
        /// </summary>
        [Java.Interop.Export]
        public void btnDownloadTest_Click(View view)
        {
            Common.logMsg("btnDownloadTest_Click");
            // Stopping keeps m_iNumDownloadTests, but starting resets it to zero first, so a
            // restarted test counts again from 1.
            if (m_bTimerRunning)
            {
                // Stop
                Common.makeToast(this, "Stopping test");
                m_bTimerRunning = false;
                Common.setText(this, Resource.Id.btnDownloadTest, "Restart Download Test");
            }
            else
            {
                // Start
                m_iNumDownloadTests = 0;
                Common.makeToast(this, "Starting test");
                m_bTimerRunning = true;
                Common.setText(this, Resource.Id.btnDownloadTest, "Stop Download Test");
            }
        }
        /// <summary>
        /// Returns 0 on success and 1 on failure with m_sLastError set; the file bytes read are not
        /// kept after the method returns.
        /// </summary>
        private int doDownloadTest()
        {
            string sTempURL = "https://demo.vendor.example/fio/fio.asmx";
            // The URL setting, when there is one, points the test at another service.
            string sSettingURL = new AppPreferences(this).getURL();
            // An empty setting keeps the built-in service address; any other value replaces it for
            // this test.
            if (sSettingURL != "")
            {
                sTempURL = sSettingURL;
            }
            clsFIO oFIOT;
            string sCurrentFile = "DownloadTest.txt";
            byte[] abCurrentData = new byte[0];
            bool bFileExists = false;

            int iRetVal;
            try
            {
                // A new clsFIO is built for each test, so a changed URL setting takes effect on
                // the next tick.
                oFIOT = new clsFIO(sTempURL);
                // Exists reports through its return code and the ref flag; a non-zero code means
                // the check itself failed, not that the file is absent.
                iRetVal = oFIOT.Exists(true, sCurrentFile, ref bFileExists);
                if (iRetVal != 0)
                {
                    m_sLastError = "Error reading server settings file (x): " + oFIOT.LastError();
                    return 1;
                }
                // When the file is absent no read is attempted and the method still returns 0, so
                // the run counts as a completed test.
                if (bFileExists)
                {
                    iRetVal = oFIOT.Read(true, sCurrentFile, ref abCurrentData);
                    if (iRetVal != 0)
                    {
                        m_sLastError = "Error reading server settings file: " + oFIOT.LastError();
                        return 1;
                    }
                }
            }
            catch (System.Exception ex)
            {
                m_sLastError = "Error (" + System.Reflection.MethodBase.GetCurrentMethod().Name + "): " + ex.Message;
                return 1;
            }
            return 0;
        }

        [Java.Interop.Export]
        public void btnFillStatus_Click(View view)
        {
            Common.logMsg("btnFillStatus_Click");
            fillStatus();
        }
        /// <summary>
        /// Each fill method has its own try/catch, so a failure in one only changes its own text
        /// view and the rest still run.
        /// </summary>
        void fillStatus()
        {
            Common.logMsg("fillStatus");
            fillBatteryStatus();
            fillCellStrength();
            fillMobileDataStatus();
            fillWifiStatus();
            fillBluetoothStatus();
            fillAirplaneMode();
            fillPowersavingMode();
        }
        /// <summary>
        /// Reads battery state without registering a listener and shows the charge percentage and
        /// charger type.
        /// </summary>
        void fillBatteryStatus()
        {
            Common.logMsg("fillBatteryStatus");
            try
            {
                using (IntentFilter ifilter = new IntentFilter(Intent.ActionBatteryChanged))
                {
                    // Registering a null receiver for the sticky ActionBatteryChanged broadcast
                    // returns the last battery intent without keeping a listener.
                    using (Intent batteryStatus = Android.App.Application.Context.RegisterReceiver(null, ifilter))
                    {
                        int status = batteryStatus.GetIntExtra("status", -1);
                        bool isCharging = status == (int)BatteryStatus.Charging || status == (int)BatteryStatus.Full;
                        // How are we charging?
                        int chargePlug = batteryStatus.GetIntExtra("plugged", -1);
                        bool usbCharge = chargePlug == (int)BatteryPlugged.Usb;
                        bool acCharge = chargePlug == (int)BatteryPlugged.Ac;
                        bool wirelessCharge = chargePlug == (int)BatteryPlugged.Wireless;
                        // The status-based value is replaced here: the result depends only on
                        // whether the plug type is USB, AC or wireless.
                        isCharging = usbCharge || acCharge || wirelessCharge;
                        // How much charge?
                        int level = batteryStatus.GetIntExtra("level", -1);
                        int scale = batteryStatus.GetIntExtra("scale", -1);
                        // Percentage is level scaled to 100 and floored, for example level 3 of
                        // scale 4 gives 75 and level 199 of scale 200 gives 99.
                        int currentLevel = (int)System.Math.Floor(level * 100D / scale);
                        // The branches mirror isCharging, so the plug type that made it true
                        // selects the message.
                        if (!isCharging)
                        {
                            Common.setText(this, m_txtBatteryStatus, "Battery (" + currentLevel.ToString() + "%) is not charging");
                        }
                        else if (usbCharge)
                        {
                            Common.setText(this, m_txtBatteryStatus, "Battery (" + currentLevel.ToString() + "%) is USB charging");
                        }
                        else if (acCharge)
                        {
                            Common.setText(this, m_txtBatteryStatus, "Battery (" + currentLevel.ToString() + "%) is AC charging");
                        }
                        else if (wirelessCharge)
                        {
                            Common.setText(this, m_txtBatteryStatus, "Battery (" + currentLevel.ToString() + "%) is wireless charging");
                        }
                        else
                        {
                            Common.setText(this, m_txtBatteryStatus, "Battery (" + currentLevel.ToString() + "%) is not charging");
                        }
                    }
                }
            }
            catch (System.Exception exR)
            {
                Common.setText(this, m_txtBatteryStatus, "fillBatteryStatus err: " + exR.Message);
                Common.logMsg("fillBatteryStatus err: " + exR.Message);
            }
        }
        /// <summary>
        /// Only starts listening; the text shown comes later from HandleSignalStrengthsChanged, and
        /// m_txtCellStrength is written here only on error.
        /// </summary>
        void fillCellStrength()
        {
            Common.logMsg("fillCellStrength");
            try
            {
                // The manager and listener are created on the first call only, so later calls
                // leave the subscription as it is.
                if (m_oTelephonyManager == null)
                {
                    m_oTelephonyManager = (TelephonyManager)GetSystemService(Context.TelephonyService);
                }
                if (m_oSignalStrengthBroadcastReceiver == null)
                {
                    m_oSignalStrengthBroadcastReceiver = new SignalStrengthBroadcastReceiver();
                    // Listen registers for signal-strength changes, and the C# event is hooked so
                    // each change is forwarded to HandleSignalStrengthsChanged.
                    m_oTelephonyManager.Listen(m_oSignalStrengthBroadcastReceiver, PhoneStateListenerFlags.SignalStrengths);
                    m_oSignalStrengthBroadcastReceiver.SignalStrengthsChanged += HandleSignalStrengthsChanged;
                }
            }
            catch (System.Exception exR)
            {
                Common.setText(this, m_txtCellStrength, "fillCellStrength err: " + exR.Message);
                Common.logMsg("fillCellStrength err: " + exR.Message);
            }
        }
        /// <summary>
        /// Shows the event count followed by one line per space-separated part of the signal
        /// strength text.
        /// </summary>
        private void HandleSignalStrengthsChanged(Android.Telephony.SignalStrength pStrength)
        {
            // Splitting on single spaces means a text such as a b c gives the lines Part 0: a,
            // Part 1: b and Part 2: c under the count.
            string[] aParts = pStrength.ToString().Split(' ');
            string sText = ++m_iSignalStrengthsCounter + " events";
            for (int i = 0; i < aParts.Length; i++)
            {
                sText += System.Environment.NewLine + "Part " + i + ": " + aParts[i];
            }
            Common.setText(this, m_txtCellStrengths, sText);
        }
        /// <summary>
        /// Reads mobile data state through reflection on the ConnectivityManager's Java class; the
        /// same call in txtMobileData_Click decides which way to toggle.
        /// </summary>
        void fillMobileDataStatus()
        {
            Common.logMsg("fillMobileDataStatus");
            try
            {
                ConnectivityManager connectivity_manager = (ConnectivityManager)GetSystemService(ConnectivityService);
                // getMobileDataEnabled is looked up by name at run time; if it cannot be found or
                // called, the exception lands in the catch and the error text is shown.
                var methodInfo = connectivity_manager.Class.GetMethod("getMobileDataEnabled");
                if ((bool)methodInfo.Invoke(connectivity_manager))
                {
                    Common.setText(this, m_txtMobileDataStatus, "MobileData is turned on");
                }
                else
                {
                    Common.setText(this, m_txtMobileDataStatus, "MobileData is turned off");
                }
            }
            catch (System.Exception exR)
            {
                Common.setText(this, m_txtMobileDataStatus, "fillMobileDataStatus err: " + exR.Message);
                Common.logMsg("fillMobileDataStatus err: " + exR.Message);
            }
        }

        /// <summary>
        /// Refreshes m_oBluetoothAdapter on every call; a null default adapter means the device has
        /// no Bluetooth.
        /// </summary>
        void fillBluetoothStatus()
        {
            Common.logMsg("fillBluetoothStatus");
            try
            {
                m_oBluetoothAdapter = BluetoothAdapter.DefaultAdapter;
                if (m_oBluetoothAdapter == null)
                {
                    Common.setText(this, m_txtBluetoothStatus, "Bluetooth is not available");
                }
                else if (m_oBluetoothAdapter.IsEnabled)
                {
                    Common.setText(this, m_txtBluetoothStatus, "Bluetooth is enabled");
                }
                else
                {
                    Common.setText(this, m_txtBluetoothStatus, "Bluetooth is disabled");
                }
            }
            catch (System.Exception exR)
            {
                Common.setText(this, m_txtBluetoothStatus, "fillBluetoothStatus err: " + exR.Message);
                Common.logMsg("fillBluetoothStatus err: " + exR.Message);
            }
        }
        void fillAirplaneMode()
        {
            Common.logMsg("fillAirplaneMode");
            try
            {
                // GetInt without a default throws when the setting cannot be found, which is shown
                // as the error text.
                int mode = Android.Provider.Settings.Global.GetInt(this.ContentResolver, Android.Provider.Settings.Global.AirplaneModeOn);
                // Any non-zero value counts as airplane mode on.
                if (mode == 0)
                {
                    Common.setText(this, m_txtAirplaneMode, "Airplane mode is off");
                }
                else
                {
                    Common.setText(this, m_txtAirplaneMode, "Airplane mode is on");
                }
            }
            catch (System.Exception exR)
            {
                Common.setText(this, m_txtAirplaneMode, "fillAirplaneMode err: " + exR.Message);
                Common.logMsg("fillAirplaneMode err: " + exR.Message);
            }
        }
        /// <summary>
        /// Reads PowerManager.IsPowerSaveMode once for the text and again for the log line.
        /// </summary>
        void fillPowersavingMode()
        {
            Common.logMsg("fillPowersavingMode");
            try
            {
                PowerManager pm = (PowerManager)GetSystemService(Context.PowerService);
                bool isPowerSaveMode = pm.IsPowerSaveMode;
                Common.logMsg("fillPowersavingMode: " + pm.IsPowerSaveMode);
                Common.setText(this, m_txtPowersavingMode, "Powersave mode is " + (isPowerSaveMode ? "on" : "off"));
            }
            catch (System.Exception exR)
            {
                Common.setText(this, m_txtPowersavingMode, "fillPowersavingMode err: " + exR.Message);
                Common.logMsg("fillPowersavingMode err: " + exR.Message);
            }
        }
        /// <summary>
        /// Maps the Wi-Fi network state to a message; any state not listed below is shown by its
        /// enum name.
        /// </summary>
        void fillWifiStatus()
        {
            Common.logMsg("fillWifiStatus");
            try
            {
                ConnectivityManager connManager = (ConnectivityManager)GetSystemService(ConnectivityService);
                // The call chain gives up on any exception from GetNetworkInfo or GetState, and
                // the catch then shows the error instead of a state.
                global::Android.Net.NetworkInfo.State theState = connManager.GetNetworkInfo(ConnectivityType.Wifi).GetState();
                if (theState == global::Android.Net.NetworkInfo.State.Connected)
                {
                    Common.setText(this, m_txtWifiStatus, "Wifi is connected");
                }
                else if (theState == global::Android.Net.NetworkInfo.State.Connecting)
                {
                    Common.setText(this, m_txtWifiStatus, "Wifi is connecting");
                }
                else if (theState == global::Android.Net.NetworkInfo.State.Disconnected)
                {
                    Common.setText(this, m_txtWifiStatus, "Wifi is disconnected");
                }
                else if (theState == global::Android.Net.NetworkInfo.State.Disconnecting)
                {
                    Common.setText(this, m_txtWifiStatus, "Wifi is disconnecting");
                }
                else if (theState == global::Android.Net.NetworkInfo.State.Suspended)
                {
                    Common.setText(this, m_txtWifiStatus, "Wifi is suspended");
                }
                else if (theState == global::Android.Net.NetworkInfo.State.Unknown)
                {
                    Common.setText(this, m_txtWifiStatus, "Wifi is unknown");
                }
                else
                {
                    Common.setText(this, m_txtWifiStatus, theState + "");
                }
            }
            catch (System.Exception exR)
            {
                Common.setText(this, m_txtWifiStatus, "fillWifiStatus err: " + exR.Message);
                Common.logMsg("fillWifiStatus err: " + exR.Message);
            }
        }
        /// <summary>
        /// Flips Wi-Fi through WifiManager based on IsWifiEnabled; the status line is not refreshed
        /// here, so the new state shows only after the status is filled again.
        /// </summary>
        [Java.Interop.Export]
        public void txtWifi_Click(View view)
        {
            try
            {
                ConnectivityManager connManager = (ConnectivityManager)GetSystemService(ConnectivityService);
                global::Android.Net.NetworkInfo.State theState = connManager.GetNetworkInfo(ConnectivityType.Wifi).GetState();
                Android.Net.Wifi.WifiManager wifi = (Android.Net.Wifi.WifiManager)GetSystemService(WifiService);
                if (wifi.IsWifiEnabled)
                {
                    wifi.SetWifiEnabled(false);
                }
                else
                {
                    wifi.SetWifiEnabled(true);
                }
            }
            catch (System.Exception exR)
            {
                Common.setText(this, m_txtWifiStatus, "txtWifi_Click err: " + exR.Message);
                Common.logMsg("txtWifi_Click err: " + exR.Message);
            }
        }
        /// <summary>
        /// Flips the global airplane setting between 0 and 1 and broadcasts
        /// ActionAirplaneModeChanged with the matching boolean state extra.
        /// </summary>
        [Java.Interop.Export]
        public void txtAirplaneMode_Click(View view)
        {
            try
            {
                int mode = Android.Provider.Settings.Global.GetInt(this.ContentResolver, Android.Provider.Settings.Global.AirplaneModeOn);
                if (mode == 0)
                {
                    // The setting is written before the broadcast, so receivers that read it back
                    // see the new value.
                    Android.Provider.Settings.Global.PutInt(this.ContentResolver, Android.Provider.Settings.Global.AirplaneModeOn, 1);
                    Intent intent = new Intent(Intent.ActionAirplaneModeChanged);
                    intent.PutExtra("state", true);
                    SendBroadcast(intent);
                }
                else
                {
                    Android.Provider.Settings.Global.PutInt(this.ContentResolver, Android.Provider.Settings.Global.AirplaneModeOn, 0);
                    Intent intent = new Intent(Intent.ActionAirplaneModeChanged);
                    intent.PutExtra("state", false);
                    SendBroadcast(intent);
                }
            }
            catch (System.Exception exR)
            {
                Common.setText(this, m_txtAirplaneMode, "txtAirplaneMode_Click err: " + exR.Message);
                Common.logMsg("txtAirplaneMode_Click err: " + exR.Message);
            }
        }
        /// <summary>
        /// Chooses a reflection path by API level: 9 to 20 inclusive, below 9, or neither, for
        /// example level 19 takes the first branch and 21 only reports that toggling is not
        /// supported.
        /// </summary>
        void SetMobileDataEnabled(bool enabled)
        {
            try
            {
                if ((int)Android.OS.Build.VERSION.SdkInt <= 20 && (int)Android.OS.Build.VERSION.SdkInt >= 9)
                {
                    var connMgr = (ConnectivityManager)GetSystemService(ConnectivityService);
                    var connMgrClass = Java.Lang.Class.ForName(connMgr.Class.Name);
                    // Reaches ConnectivityManager's private mService field and makes it
                    // accessible, then calls that service's setMobileDataEnabled with the
                    // requested boolean.
                    var mServiceField = connMgrClass.GetDeclaredField("mService");
                    mServiceField.Accessible = true;
                    var mService = mServiceField.Get(connMgr);

                    var mServiceClass = Java.Lang.Class.ForName(mService.Class.Name);
                    var setMobileDataEnabledMethod = mServiceClass.GetDeclaredMethod("setMobileDataEnabled", Java.Lang.Boolean.Type);
                    setMobileDataEnabledMethod.Accessible = true;
                    setMobileDataEnabledMethod.Invoke(mService, enabled);
                }

                else if ((int)Android.OS.Build.VERSION.SdkInt < 9)
                {
                    // Below level 9 the private getITelephony method gives the telephony service,
                    // on which enableDataConnectivity or disableDataConnectivity is chosen by the
                    // enabled flag and invoked.
                    var telephonyManager = (TelephonyManager)GetSystemService(TelephonyService);
                    var telephonyManagerClass = Java.Lang.Class.ForName(telephonyManager.Class.Name);
                    var telephonyMethod = telephonyManagerClass.GetDeclaredMethod("getITelephony");
                    telephonyMethod.Accessible = true;
                    var telephonyService = telephonyMethod.Invoke(telephonyManager);

                    var telephonyServiceClass = Java.Lang.Class.ForName(telephonyService.Class.Name);

                    Java.Lang.Reflect.Method setDataEnabledMethod = null;
                    if (enabled)
                    {
                        setDataEnabledMethod = telephonyServiceClass.GetDeclaredMethod("enableDataConnectivity");
                    }
                    else
                    {
                        setDataEnabledMethod = telephonyServiceClass.GetDeclaredMethod("disableDataConnectivity");
                    }
                    setDataEnabledMethod.Accessible = true;
                    setDataEnabledMethod.Invoke(telephonyService);
                }
                else
                {
                    // For level 21 and up no call is made; only this message is shown and logged.
                    Common.setText(this, m_txtMobileDataStatus, "Device does not support mobile data toggling.");
                    Common.logMsg("Device does not support mobile data toggling.");
                }
            }
            catch (System.Exception exR)
            {
                // Any reflection failure, such as a missing field or method, is reported in the
                // same words as the unsupported case, with the exception message added.
                Common.setText(this, m_txtMobileDataStatus, "Device does not support mobile data toggling: " + exR.Message);
                Common.logMsg("Device does not support mobile data toggling: " + exR.Message);
            }
        }

        /// <summary>
        /// Reads the current state with the same getMobileDataEnabled reflection as
        /// fillMobileDataStatus and asks SetMobileDataEnabled for the opposite.
        /// </summary>
        [Java.Interop.Export]
        public void txtMobileData_Click(View view)
        {
            try
            {
                ConnectivityManager connectivity_manager = (ConnectivityManager)GetSystemService(ConnectivityService);
                var methodInfo = connectivity_manager.Class.GetMethod("getMobileDataEnabled");
                if ((bool)methodInfo.Invoke(connectivity_manager))
                {
                    SetMobileDataEnabled(false);
                }
                else
                {
                    SetMobileDataEnabled(true);
                }
            }
            catch (System.Exception exR)
            {
                Common.setText(this, m_txtMobileDataStatus, "txtMobileData_Click err: " + exR.Message);
                Common.logMsg("txtMobileData_Click err: " + exR.Message);
            }
        }

        [Java.Interop.Export]
        public void txtBluetooth_Click(View view)
        {
            try
            {
                // Uses the adapter stored by fillBluetoothStatus; if that never ran, the null
                // access is caught and shown in the Bluetooth status text.
                if (m_oBluetoothAdapter.IsEnabled)
                {
                    m_oBluetoothAdapter.Disable();
                }
                else
                {
                    m_oBluetoothAdapter.Enable();
                }
            }
            catch (System.Exception exR)
            {
                Common.setText(this, m_txtBluetoothStatus, "txtBluetooth_Click err: " + exR.Message);
                Common.logMsg("txtBluetooth_Click err: " + exR.Message);
            }
        }

        /// <summary>
        /// First scanner step: builds a new camera object, checks Bluetooth and binds the device
        /// ID, stopping at the first non-zero result with the camera's own error text.
        /// </summary>
        [Java.Interop.Export]
        public void btnBCA_Click(View view)
        {
            string sProcedureName = "a";
            int iRetVal = 0;

            try
            {
                Common.makeToast(this, "Instantiate BC, init, and verify prereqs");

                // A fresh camera replaces any earlier one on every press, so btnBCB_Click always
                // works with the most recent setup.
                m_oBCCamera = new BlueCheckCamera();
                iRetVal = m_oBCCamera.Init(true);
                if (iRetVal != 0)
                {
                    m_sLastError = m_oBCCamera.getLastError();
                    Common.makeAlert(this, "Error", m_sLastError);
                    return;
                }

                bool bBluetoothEnabled = false;
                // The SDK call reports through its return code and the ref flag; a non-zero code
                // is a failure to check, not a disabled adapter.
                iRetVal = m_oBCCamera.IsBluetoothEnabled(ref bBluetoothEnabled);
                if (iRetVal != 0)
                {
                    m_sLastError = m_oBCCamera.getLastError();
                    Common.makeAlert(this, "Error", m_sLastError);
                    return;
                }
                // When Bluetooth is off, setup pauses here and OnActivityResult resumes it with
                // InitBCDevice once the user answers the enable prompt.
                if (!bBluetoothEnabled)
                {
                    Intent enableBT = new Intent(BluetoothAdapter.ActionRequestEnable);
                    StartActivityForResult(enableBT, ACTIVITYENABLEBT);
                    return;
                }

                // Binds the camera to the device ID typed into m_oTextDeviceID; Init and the
                // Bluetooth check must have succeeded first.
                iRetVal = m_oBCCamera.InitBCDevice(m_oTextDeviceID.Text);
                if (iRetVal != 0)
                {
                    m_sLastError = m_oBCCamera.getLastError();
                    Common.makeAlert(this, "Error", m_sLastError);
                    return;
                }
                Common.makeAlert(this, Common.getAppName(this), "Init success");
            }
            catch (System.Exception exR)
            {
                m_sLastError = "Error (btnBCA." + sProcedureName + "): " + exR.Message;
                Common.makeAlert(this, "Error", m_sLastError);
            }
        }
        /// <summary>
        /// Second scanner step: starts capture and alerts with m_sLastError, which StartCaptureBC
        /// set, when it returns non-zero.
        /// </summary>
        [Java.Interop.Export]
        public void btnBCB_Click(View view)
        {
            string sProcedureName = "a";
            int iRetVal = 0;
            try
            {
                iRetVal = StartCaptureBC();
                if (iRetVal != 0)
                {
                    Common.makeAlert(this, "Error", m_sLastError);
                }
            }
            catch (System.Exception exR)
            {
                m_sLastError = "Error (btnBCB." + sProcedureName + "): " + exR.Message;
                Common.makeAlert(this, "Error", m_sLastError);
            }
        }
        /// <summary>
        /// Returns 0 once capture is listening and 1 with m_sLastError set otherwise; m_oBCCamera
        /// must already exist from btnBCA_Click.
        /// </summary>
        int StartCaptureBC()
        {
            string sProcedureName = "a";
            int iRetVal = 0;

            try
            {
                // Each call hands the scanner a new Receiver bound to this activity, through which
                // later scans deliver their fingers.
                iRetVal = m_oBCCamera.StartReceiving(new Receiver(this));
                if (iRetVal != 0)
                {
                    m_sLastError = m_oBCCamera.getLastError();
                    return 1;
                }
                // Set only after StartReceiving returns 0, so it stays false when opening the
                // connection fails.
                m_bScannerOpenBC = true;
                Common.makeToast(this, "BlueCheck connection open");
            }
            catch (System.Exception exR)
            {
                m_sLastError = "Error (StartCaptureBC." + sProcedureName + "): " + exR.Message;
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Resumes scanner setup after the Bluetooth enable prompt that btnBCA_Click started with
        /// request code ACTIVITYENABLEBT.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            int iRetVal = 0;
            if (requestCode == ACTIVITYENABLEBT)
            {
                // A cancelled prompt ends setup with an alert; the device is not bound and this
                // path returns before the base method is called.
                if (resultCode == Android.App.Result.Canceled)
                {
                    Common.makeAlert(this, Common.getAppName(this), "Bluetooth is required for this app.");
                    return;
                }
                // Repeats the final step of btnBCA_Click, since that method returned before
                // binding the device when Bluetooth was off.
                iRetVal = m_oBCCamera.InitBCDevice(m_oTextDeviceID.Text);
                if (iRetVal != 0)
                {
                    m_sLastError = m_oBCCamera.getLastError();
                    Common.makeAlert(this, "Error", m_sLastError);
                    return;
                }
                Common.makeAlert(this, Common.getAppName(this), "Init success");
            }
            // Reached for other request codes and after a successful bind; the failure paths above
            // return before it.
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
