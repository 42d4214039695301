using Android.OS; 
using Android.Webkit;

namespace Stuff
{
	public class ADFSLoginWebViewClient : WebViewClient
	{ 
		public override bool ShouldOverrideUrlLoading(WebView view, string url) 
		{
			// Loads every link inside this same WebView, keeping sign-in pages in-app.
			view.LoadUrl(url);
			return false;
		}
	}
}
