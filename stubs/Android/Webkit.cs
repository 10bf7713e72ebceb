// Plain stand-in of Xamarin's Mono.Android (see README): Android.Webkit.
using Android.Content;
using Android.Views;

namespace Android.Webkit;

public class WebSettings : Java.Lang.Object
{
    public enum PluginState { On, OnDemand, Off }
    public bool JavaScriptEnabled { get; set; }
    public bool AllowFileAccess { get; set; } = true;
    public bool PluginsEnabled { get; set; }
    public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
    public void SetPluginState(PluginState state) { }
}

public class WebViewClient : Java.Lang.Object { }

public class WebView : View
{
    public WebView(Context context) : base(context) { }
    public WebSettings Settings { get; } = new WebSettings();
    // Host side: what LoadDataWithBaseURL loaded last.
    public string Html { get; private set; }
    /// <summary>
    /// The client is dropped, so no WebViewClient callback is ever made, unlike Android.
    /// </summary>
    public void SetWebViewClient(WebViewClient client) { }
    public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { Html = data; }
}
