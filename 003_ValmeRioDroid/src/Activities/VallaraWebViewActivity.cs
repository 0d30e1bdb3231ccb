using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Webkit;
using Android.Views;
using Android.Graphics;
using Acr.UserDialogs;
using ValmeRio.ViewModels;
using ValmeRio.Utilities;

namespace ValmeRio.Droid.Activities
{
	[Activity(Label = "VallaraWebViewActivity")]
	public class VallaraWebViewActivity : VallaraBaseActivity<VallaraViewModel>
	{
		WebView mWebView;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Set our view from the "main" layout resource
			SetContentView(Resource.Layout.WebViewActivity_layout);

			// Initialize toolbar
			Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.Toolbar);
			SetSupportActionBar(toolbar);
			toolbar.SetNavigationIcon(Resource.Drawable.closewhite);

			mWebView = FindViewById<WebView>(Resource.Id.webView);
			mWebView.Settings.JavaScriptEnabled = true;
			mWebView.SetWebViewClient(new WebViewClientProgress());

			string localHtmlName = Intent.GetStringExtra("LocalHtmlName");
			string url = Intent.GetStringExtra("URL");
			Title = Intent.GetStringExtra("Title");

			// A non-empty URL wins; otherwise the page comes from the embedded HTML resource named
			// by LocalHtmlName.
			if (!string.IsNullOrEmpty(url))
			{
				mWebView.LoadUrl(url);
			}
			else
			{
				string data = ResourceLoader.GetEmbeddedResourceString(null, localHtmlName);
				mWebView.LoadData(data, "text/html", "utf-8");
			}
		}

		public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			// Back steps through the page history first and only closes the screen once there is
			// nothing to go back to.
			if (keyCode == Keycode.Back && mWebView.CanGoBack())
			{
				mWebView.GoBack();
				return true;
			}
			return base.OnKeyDown(keyCode, e);
		}

		class WebViewClientProgress : WebViewClient
		{
			/// <summary>
			/// Loads the requested address in this same view and returns true, so links stay
			/// inside the app instead of opening a browser and the view does not load them again.
			/// </summary>
			public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
			{
				view.LoadUrl(request.Url.ToString());
				return true;
			}

			/// <summary>
			/// Every page start shows the shared loading indicator and every finish hides it, so
			/// redirects and link taps each show it again.
			/// </summary>
			public override void OnPageStarted(WebView view, string url, Bitmap favicon)
			{
				UserDialogs.Instance.ShowLoading();
				base.OnPageStarted(view, url, favicon);
			}

			public override void OnPageFinished(WebView view, string url)
			{
				UserDialogs.Instance.HideLoading();
				base.OnPageFinished(view, url);
			}
		}
	}
}
