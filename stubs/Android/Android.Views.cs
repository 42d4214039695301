// Stand-in of Android.Views, Android.Widget and Android.Webkit for the stand-in phone
// (StandIn.Phone): the views a layout builds, toasts, and WebViews that keep the url they are
// given (nothing is fetched or rendered).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public class View : Java.Lang.Object
    {
        public int Id { get; set; }
        internal string IdName;
        internal string OnClick;
        public Android.OS.Handler Handler { get; internal set; }
        public bool Enabled { get; set; } = true;
        public ViewStates Visibility { get; set; }
        public Android.Graphics.Drawables.Drawable Background { get; set; }
        public Java.Lang.Object WindowToken => this;

        public bool RequestFocus()
        {
            // Always true in this stub, whereas Android returns false when the view cannot take
            // focus, for example when it is not focusable or not visible.
            return true;
        }

        internal virtual IEnumerable<View> Tree()
        {
            yield return this;
        }

        internal virtual string Describe()
        {
            return IdName + " " + GetType().Name + (Visibility == ViewStates.Gone ? " (gone)" : "");
        }
    }

    public class ViewGroup : View
    {
        List<View> m_oChildren = new List<View>();

        public int ChildCount => m_oChildren.Count;

        public View GetChildAt(int index)
        {
            return m_oChildren[index];
        }

        internal void AddView(View child)
        {
            m_oChildren.Add(child);
        }

        public void RemoveAllViews()
        {
            m_oChildren.Clear();
        }

        internal override IEnumerable<View> Tree()
        {
            return new[] { this }.Concat(m_oChildren.SelectMany(v => v.Tree()));
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags
    {
        Forced = 2
    }

    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool ShowSoftInput(Android.Views.View view, ShowFlags flags)
        {
            Phone.Print("keyboard: show " + flags);
            return true;
        }

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
            Phone.Print("keyboard: toggle " + showFlags + " " + hideFlags);
        }

        public bool HideSoftInputFromWindow(Java.Lang.Object windowToken, HideSoftInputFlags flags)
        {
            Phone.Print("keyboard: hide " + flags);
            return true;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public void SetCallback(Java.Lang.Object cb)
        {
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class LinearLayout : ViewGroup
    {
    }

    public class AdapterView : ViewGroup
    {
    }

    public class TextView : View
    {
        public string Text { get; set; } = "";
        internal string Hint;

        internal override string Describe()
        {
            return base.Describe() + " \"" + (Text == "" && Hint != null ? "(" + Hint + ")" : Text.Replace(System.Environment.NewLine, System.Environment.NewLine + "    ")) + "\"";
        }
    }

    public class EditText : TextView
    {
    }

    public class Button : TextView
    {
    }

    public class ImageView : View
    {
        internal Android.Graphics.Bitmap Bitmap;

        public void SetImageBitmap(Android.Graphics.Bitmap bm)
        {
            Bitmap = bm;
        }
    }

    public class ProgressBar : View
    {
        public int Progress { get; set; }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        string m_sText;

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration)
        {
            return new Toast { m_sText = text };
        }

        public void Show()
        {
            Phone.Print("toast: " + m_sText);
        }
    }
}

namespace Android.Webkit
{
    using Android.Views;

    public enum CacheModes
    {
        Default = -1,
        NoCache = 2
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public CacheModes CacheMode { get; set; } = CacheModes.Default;
        public bool SaveFormData { get; set; } = true;
        public bool SavePassword { get; set; } = true;

        public void SetAppCacheEnabled(bool flag)
        {
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }
    }

    public class WebView : View
    {
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        internal WebViewClient Client;

        public void SetWebViewClient(WebViewClient client)
        {
            Client = client;
        }

        public void LoadUrl(string url)
        {
            Url = url;
            Phone.Print("load: " + IdName + " " + url);
        }

        public void ClearCache(bool includeDiskFiles)
        {
        }

        public void ClearHistory()
        {
        }

        public void ClearView()
        {
        }

        internal override string Describe()
        {
            return (base.Describe() + " " + Url).TrimEnd();
        }
    }

    public class WebStorage : Java.Lang.Object
    {
        public static WebStorage Instance { get; } = new WebStorage();

        /// <summary>
        /// Does nothing in this stub, unlike Android, which deletes all Web Storage data.
        /// </summary>
        public void DeleteAllData()
        {
        }
    }

    /// <summary>The cookies that WebViews share; an Expires attribute makes a cookie persistent.</summary>
    public class CookieManager : Java.Lang.Object
    {
        List<string> m_oCookies = new List<string>();

        public static CookieManager Instance { get; internal set; } = new CookieManager();

        public void SetCookie(string url, string value)
        {
            // The url is ignored in this stub, so cookies are not scoped to a site and setting a
            // cookie again adds a second copy, unlike Android, where a cookie with the same name,
            // domain and path replaces the old one.
            m_oCookies.Add(value);
        }

        public bool HasCookies()
        {
            return m_oCookies.Count > 0;
        }

        public void RemoveAllCookie()
        {
            m_oCookies.Clear();
        }

        public void RemoveSessionCookie()
        {
            m_oCookies.RemoveAll(s => s.IndexOf("expires=", StringComparison.OrdinalIgnoreCase) < 0);
        }

        public void RemoveExpiredCookie()
        {
            m_oCookies.RemoveAll(s => s.Split(';').Any(a => a.Trim().StartsWith("expires=", StringComparison.OrdinalIgnoreCase)
                && DateTime.Parse(a.Trim().Substring(8), System.Globalization.CultureInfo.InvariantCulture) < DateTime.Now));
        }

        public void Flush()
        {
        }
    }
}
