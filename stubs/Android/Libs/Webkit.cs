// Stand-in for android.webkit (Android.Webkit): nothing is rendered; a WebView records the URL or
// HTML it was given (shown on the screen dump) and calls its client's page callbacks.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Android.Webkit
{
    public interface IWebResourceRequest : Java.Lang.IJavaObject
    {
        Android.Net.Uri Url { get; }
    }

    public abstract class WebSettings : Java.Lang.Object
    {
        public abstract bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public class WebView : Android.Widget.AbsoluteLayout
    {
        sealed class ViewSettings : WebSettings
        {
            public override bool JavaScriptEnabled { get; set; }
        }

        // Each page: its URL, and the HTML for pages loaded as data.
        readonly List<(string url, string html)> mHistory = new List<(string, string)>();
        WebViewClient mClient;

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public WebSettings Settings { get; } = new ViewSettings();

        public void SetWebViewClient(WebViewClient client)
        {
            mClient = client;
        }

        public void LoadUrl(string url) => Load(url, null);

        /// <summary>
        /// The data is recorded as given, whatever the encoding, so base64 content is not decoded
        /// as Android's LoadData would.
        /// </summary>
        public void LoadData(string data, string mimeType, string encoding) => Load("data:" + mimeType + "," + data, data);

        public bool CanGoBack() => mHistory.Count > 1;

        public void GoBack()
        {
            if (!CanGoBack())
                return;
            mHistory.RemoveAt(mHistory.Count - 1);
            var page = mHistory[mHistory.Count - 1];
            mHistory.RemoveAt(mHistory.Count - 1);
            Load(page.url, page.html);
        }

        // The page loads after the caller returns, as on a phone.
        void Load(string url, string html)
        {
            mHistory.Add((url, html));
            var client = mClient;
            Host.Host.Post(() =>
            {
                client?.OnPageStarted(this, url, null);
                client?.OnPageFinished(this, url);
            });
        }

        internal override string Describe()
        {
            if (mHistory.Count == 0)
                return null;
            var page = mHistory[mHistory.Count - 1];
            if (page.html == null)
                return "url " + page.url;
            var text = Android.Text.Html.PlainText(page.html);
            return "html " + Host.Host.Quote(text.Length > 200 ? text.Substring(0, 200) + "..." : text);
        }
    }
}
