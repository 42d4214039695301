using Android.OS; 
using Android.Webkit;

namespace Stuff
{
	public class ADFSLoginWebViewClient : WebViewClient
	{ 
		public override bool ShouldOverrideUrlLoading(WebView view, string url) 
		{
			// Loads every link inside this same WebView, keeping sign-in pages in-app; true tells
			// the WebView the link is handled, so it does not load the page a second time.
			view.LoadUrl(url);
			return true;
		}
	}
}
