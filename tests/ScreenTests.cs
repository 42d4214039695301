/*
 * Drives MainActivity through Device to check the initial screen listing, the back-button exit
 * confirmation, the sign-in WebView and the sign-out cookie clearing. Each test starts a fresh
 * activity and inspects either the text Device reports or the views themselves.
 */
using System.Linq;
using Android.Views;
using Android.Webkit;
using StandIn;
using Xunit;

namespace Stuff.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void StartShowsEveryView()
        {
            Device.Start();
            string sScreen = Device.Output.ToString();
            // Counts the listing lines that begin with a view prefix, so exactly 17 views must be
            // listed, including ones that are gone.
            Assert.Equal(17, sScreen.Split('\n').Count(s => s.StartsWith("btn") || s.StartsWith("txt") || s.StartsWith("wv")));
            Assert.Contains("btnFillStatus Button \"Fill Status\"", sScreen);
            Assert.Contains("txtDeviceID EditText", sScreen);
            Assert.Contains("wvADFSLogout WebView (gone)", sScreen);
        }

        [Fact]
        public void BackAsksBeforeExit()
        {
            Device.Start();
            Assert.Contains("dialog: Exit Stuff App?:  [OK] [Cancel]", Device.Run("back"));
            // Cancel leaves the activity running; only OK, after a second back, finishes it.
            Assert.DoesNotContain("finished", Device.Run("press Cancel"));
            Assert.False(Phone.Finished);
            Assert.Contains("finished", Device.Run("back", "press OK"));
            Assert.True(Phone.Finished);
        }

        [Fact]
        public void SignInShowsTheLoginPage()
        {
            MainActivity oActivity = Device.Start();
            string sOutput = Device.Run("tap btnADFSLogin");
            Assert.Matches(@"toast: ADFS URL: https://mobile\.agency\.example/adfslogon/adfslogon\.aspx\?AID=TODO&timestamp=\d+", sOutput);
            WebView oLogin = oActivity.FindViewById<WebView>(Resource.Id.wvADFSLogin);
            Assert.Equal(ViewStates.Visible, oLogin.Visibility);
            Assert.Equal(ViewStates.Gone, oActivity.FindViewById<WebView>(Resource.Id.wvADFSLogout).Visibility);
            // The URL loaded into the login view must equal the one announced in the first output
            // line, after the toast prefix.
            Assert.Equal(sOutput.Split('\n')[0].Trim().Substring("toast: ADFS URL: ".Length), oLogin.Url);
            Assert.True(oLogin.Settings.JavaScriptEnabled);
            Assert.Equal(CacheModes.NoCache, oLogin.Settings.CacheMode);
            // The login view must save neither form data nor passwords.
            Assert.False(oLogin.Settings.SaveFormData || oLogin.Settings.SavePassword);
            string sLink = Device.Run("link wvADFSLogin https://idp.example/next", "screen");
            Assert.Contains("wvADFSLogin WebView https://idp.example/next", sLink);
            // Following a link inside the view updates its shown URL and reports exactly one load
            // line.
            Assert.Single(sLink.Split('\n'), s => s.StartsWith("load: "));
        }

        [Fact]
        public void SignOutClearsTheCookies()
        {
            Device.Start();
            CookieManager.Instance.SetCookie("https://mobile.agency.example", "session=1");
            // A persistent cookie is set alongside a session cookie, so the check covers both
            // kinds being removed.
            CookieManager.Instance.SetCookie("https://mobile.agency.example", "MSISAuth=2; expires=Fri, 01 Jan 2100 00:00:00 GMT");
            Device.Run("tap btnADFSLogout");
            Assert.False(CookieManager.Instance.HasCookies());
        }
    }
}
