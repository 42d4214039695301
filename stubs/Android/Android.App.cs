// Stand-in of Android.App for the stand-in phone (StandIn.Phone): activities, the application
// context and alert dialogs, printed and pressed on the phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class Application
    {
        public static Context Context { get; } = new Context();
    }

    public class Activity : Context
    {
        View m_oContent;

        internal void Create()
        {
            OnCreate(null);
        }

        protected virtual void OnCreate(Android.OS.Bundle bundle)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void Finish()
        {
            Phone.Print("finished");
            Phone.Finished = true;
        }

        public void RunOnUiThread(Action oAction)
        {
            Phone.RunOnUi(oAction);
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        /// <summary>
        /// Only the Bluetooth enable request is handled; in this stub any other intent starts
        /// nothing and never gets a result, unlike Android, which launches the matching activity or
        /// throws when none exists.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            if (intent.Action == Android.Bluetooth.BluetoothAdapter.ActionRequestEnable)
            {
                new AlertDialog.Builder(this)
                    .SetTitle("Bluetooth permission request")
                    .SetMessage("An app wants to turn on Bluetooth.")
                    .SetPositiveButton("Allow", (s, e) =>
                    {
                        Phone.Set("bluetooth", "on");
                        OnActivityResult(requestCode, Result.Ok, null);
                    })
                    .SetNegativeButton("Deny", (s, e) => OnActivityResult(requestCode, Result.Canceled, null))
                    .Show();
            }
        }

        /// <summary>Builds the views of Resources/layout/NAME.axml beside the app's assembly.</summary>
        public void SetContentView(int layoutResID)
        {
            string sNamespace = GetType().Namespace + ".Resource+";
            string sName = Phone.App.GetType(sNamespace + "Layout").GetFields().First(f => (int)f.GetRawConstantValue() == layoutResID).Name;
            string sResources = Path.Combine(Path.GetDirectoryName(Phone.App.Location), "Resources");
            Dictionary<string, string> oStrings = XDocument.Load(Path.Combine(sResources, "values", "Strings.xml")).Root
                .Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
            XNamespace ns = "http://schemas.android.com/apk/res/android";
            Func<XElement, string, string> fValue = (e, sAttr) =>
            {
                string s = (string)e.Attribute(ns + sAttr);
                return s != null && s.StartsWith("@string/") ? oStrings[s.Substring(8)] : s;
            };
            Func<XElement, View> fInflate = null;
            fInflate = e =>
            {
                Type oType = typeof(View).Assembly.GetTypes().First(t => t.Name == e.Name.LocalName && t.IsSubclassOf(typeof(View)));
                View v = (View)Activator.CreateInstance(oType);
                string sId = fValue(e, "id");
                v.Id = sId == null ? 0 : (int)Phone.App.GetType(sNamespace + "Id").GetField(sId.Substring(5)).GetRawConstantValue();
                v.IdName = sId?.Substring(5);
                v.OnClick = fValue(e, "onClick");
                v.Visibility = fValue(e, "visibility") == "gone" ? ViewStates.Gone : ViewStates.Visible;
                v.Handler = new Android.OS.Handler();
                if (v is TextView)
                {
                    ((TextView)v).Text = fValue(e, "text") ?? "";
                    ((TextView)v).Hint = fValue(e, "hint");
                }
                foreach (XElement oChild in e.Elements())
                {
                    ((ViewGroup)v).AddView(fInflate(oChild));
                }
                return v;
            };
            m_oContent = fInflate(XDocument.Load(Path.Combine(sResources, "layout", sName + ".axml")).Root);
        }

        internal IEnumerable<View> Views()
        {
            return m_oContent == null ? Enumerable.Empty<View>() : m_oContent.Tree();
        }

        public View FindViewById(int id)
        {
            return Views().FirstOrDefault(v => v.Id == id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }
    }

    public class AlertDialog
    {
        internal string m_sTitle = "";
        internal string m_sMessage = "";
        internal List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> m_oButtons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        public void Show()
        {
            Phone.Dialogs.Add(this);
            Phone.Print("dialog: " + m_sTitle + ": " + m_sMessage + string.Concat(m_oButtons.Select(b => " [" + b.Key + "]")));
        }

        internal void Press(string sButton)
        {
            KeyValuePair<string, EventHandler<DialogClickEventArgs>> oButton = m_oButtons.FirstOrDefault(b => b.Key == sButton);
            if (oButton.Key == null)
            {
                Phone.Print("no button: " + sButton);
                return;
            }
            // This stub does not dismiss the dialog after a press and passes the button's list
            // index as Which, unlike Android, which dismisses it and passes BUTTON_POSITIVE or
            // BUTTON_NEGATIVE.
            oButton.Value?.Invoke(this, new DialogClickEventArgs(m_oButtons.IndexOf(oButton)));
        }

        public class Builder
        {
            AlertDialog m_oDialog = new AlertDialog();

            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title)
            {
                m_oDialog.m_sTitle = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                m_oDialog.m_sMessage = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                m_oDialog.m_oButtons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler));
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return SetPositiveButton(text, handler);
            }

            public Builder SetCancelable(bool cancelable)
            {
                // The flag is ignored in this stub; Android uses it to decide whether back or a
                // touch outside cancels the dialog.
                return this;
            }

            public AlertDialog Create()
            {
                return m_oDialog;
            }

            public AlertDialog Show()
            {
                m_oDialog.Show();
                return m_oDialog;
            }
        }
    }
}

namespace Android.App.Job
{
    internal class JobPlaceholder
    {
    }
}
