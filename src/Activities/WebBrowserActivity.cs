/*
 * Full-screen portrait activity that opens the URL passed in an intent extra in a WebView with
 * JavaScript, DOM storage and pinch zoom enabled.
 */
using Android.App;
using Android.Content.PM;
using Android.Webkit;
using Android.Views;
using Android.Graphics;

namespace NordeTo.Droid.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "@string/app_name", LaunchMode = LaunchMode.SingleTop)]
    public class WebBrowserActivity : Activity
    {
        public static readonly string EXTRA_PARAM_URL = "detail:_id";

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            // The window flags and the no-title feature are set before the content view, as
            // Android requires for RequestWindowFeature.
            Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_web_browser);

            var url = Intent.GetStringExtra(EXTRA_PARAM_URL);

            WebView webView = FindViewById<WebView>(Resource.Id.webView);
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            webView.SetBackgroundColor(new Android.Graphics.Color(254, 141, 7));
            webView.SetWebChromeClient(new WebChromeClient());
            // Built-in zoom allows pinch zoom while the on-screen zoom buttons stay hidden.
            webView.Settings.BuiltInZoomControls = true;
            webView.Settings.DisplayZoomControls = false;
            webView.LoadUrl(url);
        }
    }
}
