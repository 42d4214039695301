// Stand-in phone: the host of the Android stand-in. It holds the device state read from a device
// file, launches the app's launcher activity, runs its UI thread and plays a user's commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Webkit;

namespace StandIn
{
    public static class Phone
    {
        public static TextWriter Out = Console.Out;
        public static bool Finished;
        internal static Activity Activity;
        internal static Assembly App;
        internal static string DataDir;
        internal static List<AlertDialog> Dialogs = new List<AlertDialog>();
        internal static List<Android.Telephony.PhoneStateListener> Listeners = new List<Android.Telephony.PhoneStateListener>();
        static Dictionary<string, string> m_oState = new Dictionary<string, string>();
        static ConcurrentQueue<Action> m_oQueue = new ConcurrentQueue<Action>();
        static int m_iUiThread;

        /// <summary>Reads a device file of key=value lines; '#' starts a comment.</summary>
        public static void Load(string sDeviceFile)
        {
            m_oState = new Dictionary<string, string>();
            foreach (string sLine in File.ReadAllLines(sDeviceFile))
            {
                string sText = sLine.Split('#')[0];
                int i = sText.IndexOf('=');
                if (i > 0)
                {
                    m_oState[sText.Substring(0, i).Trim()] = sText.Substring(i + 1).Trim();
                }
            }
            DataDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(sDeviceFile)), Get("data") ?? "data"));
            m_oQueue = new ConcurrentQueue<Action>();
            Dialogs.Clear();
            Listeners.Clear();
            CookieManager.Instance = new CookieManager();
            Com.Mmm.Cogent.Androidsdk.BC.BlueCheck.Current = null;
            Finished = false;
        }

        internal static string Get(string sKey)
        {
            string sValue;
            return m_oState.TryGetValue(sKey, out sValue) ? sValue : null;
        }

        internal static void Set(string sKey, string sValue)
        {
            m_oState[sKey] = sValue;
        }

        internal static void Print(string sText)
        {
            lock (Out)
            {
                Out.WriteLine(sText);
            }
        }

        /// <summary>Starts the activity that has [Activity(MainLauncher = true)] and shows its screen.</summary>
        public static Activity Launch(Assembly oApp)
        {
            App = oApp;
            m_iUiThread = Thread.CurrentThread.ManagedThreadId;
            Android.Runtime.ResourceIdManager.UpdateIdValues();
            Type oType = oApp.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Activity = (Activity)Activator.CreateInstance(oType);
            Activity.Create();
            Pump();
            Command("screen");
            return Activity;
        }

        /// <summary>Runs work on the UI thread: at once when called there, else queued.</summary>
        internal static void RunOnUi(Action oAction)
        {
            if (Thread.CurrentThread.ManagedThreadId == m_iUiThread)
            {
                oAction();
                return;
            }
            Post(oAction);
        }

        internal static void Post(Action oAction)
        {
            m_oQueue.Enqueue(oAction);
        }

        /// <summary>Runs the queued UI work.</summary>
        public static void Pump()
        {
            Action oAction;
            // Unlike Android's looper, which runs posted work by itself, work queued by Post, or
            // by RunOnUi from another thread, runs only here, so Command ends with this call; once
            // Finished is set, the rest stays queued.
            while (!Finished && m_oQueue.TryDequeue(out oAction))
            {
                oAction();
            }
        }

        /// <summary>Reads commands, one a line, until quit, end of input or finished.</summary>
        public static void Run(TextReader oInput)
        {
            string sLine;
            while (!Finished && (sLine = oInput.ReadLine()) != null && sLine.Trim() != "quit")
            {
                try
                {
                    Command(sLine);
                }
                catch (Exception ex)
                {
                    Print("error: " + (ex.InnerException ?? ex).Message);
                }
            }
        }

        public static void Command(string sLine)
        {
            string[] asWords = sLine.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (asWords.Length == 0)
            {
                return;
            }
            string sArg = asWords.Length > 1 ? sLine.Trim().Substring(asWords[0].Length).Trim() : "";
            View oView = asWords.Length > 1 ? FindView(asWords[1]) : null;
            switch (asWords[0])
            {
                case "screen":
                    foreach (View v in Activity.Views().Where(v => v.IdName != null))
                    {
                        Print(v.Describe());
                    }
                    break;
                case "tap":
                    if (oView == null) { Print("no view: " + sArg); break; }
                    // A missing click method is skipped silently here, whereas Android throws
                    // IllegalStateException when it cannot find the method named by
                    // android:onClick.
                    Activity.GetType().GetMethod(oView.OnClick ?? "")?.Invoke(Activity, new object[] { oView });
                    break;
                case "type":
                    ((TextView)oView).Text = asWords.Length > 2 ? asWords[2] : "";
                    break;
                case "press":
                    AlertDialog oDialog = Dialogs.LastOrDefault();
                    if (oDialog == null) { Print("no dialog"); break; }
                    Dialogs.Remove(oDialog);
                    oDialog.Press(sArg);
                    break;
                case "back":
                    Activity.OnBackPressed();
                    break;
                case "link":
                    WebView oWebView = (WebView)oView;
                    string sUrl = asWords.Length > 2 ? asWords[2] : "";
                    if (oWebView.Client == null || !oWebView.Client.ShouldOverrideUrlLoading(oWebView, sUrl))
                    {
                        oWebView.LoadUrl(sUrl);
                    }
                    break;
                case "signal":
                    Set("signal", sArg);
                    foreach (Android.Telephony.PhoneStateListener oListener in Listeners)
                    {
                        oListener.OnSignalStrengthsChanged(new Android.Telephony.SignalStrength(sArg));
                    }
                    break;
                case "scan":
                    Com.Mmm.Cogent.Androidsdk.BC.BlueCheck oScanner = Com.Mmm.Cogent.Androidsdk.BC.BlueCheck.Current;
                    if (oScanner == null || !oScanner.IsStarted) { Print("scan: no BlueCheck started"); break; }
                    // The scan runs on a thread of its own and is joined, so the command blocks
                    // until the scan ends; whatever the scan hands to the UI thread is queued and
                    // runs in the Pump at the end of Command.
                    Thread oThread = new Thread(() => oScanner.Scan(sArg.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
                    oThread.Start();
                    oThread.Join();
                    break;
                case "sleep":
                    DateTime dtEnd = DateTime.Now.AddSeconds(double.Parse(sArg, System.Globalization.CultureInfo.InvariantCulture));
                    while (!Finished && DateTime.Now < dtEnd)
                    {
                        Pump();
                        Thread.Sleep(20);
                    }
                    break;
                default:
                    Print("unknown command: " + asWords[0]);
                    break;
            }
            Pump();
        }

        static View FindView(string sId)
        {
            FieldInfo oField = App.GetType(Activity.GetType().Namespace + ".Resource+Id")?.GetField(sId);
            return oField == null ? null : Activity.FindViewById((int)oField.GetRawConstantValue());
        }
    }
}
