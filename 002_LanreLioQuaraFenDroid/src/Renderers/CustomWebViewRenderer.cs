/*
 * Lets CustomWebView run JavaScript and clear cookies on the native Android WebView. The renderer
 * subscribes to the element's EvalAsyncRequested and ClearCookiesRequested events, moving the
 * handlers when the element changes, and answers each script request by completing the
 * TaskCompletionSource it is handed, through ValueCallback.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Webkit;
using Java.Lang;
using LanreLio.QuaraFen.Controls;
using LanreLio.QuaraFen.Droid.Renderers;
using LanreLio.QuaraFen.Common;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using WebView = Xamarin.Forms.WebView;

[assembly: ExportRenderer(typeof(CustomWebView), typeof(CustomWebViewRenderer))]
namespace LanreLio.QuaraFen.Droid.Renderers
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
        public CustomWebViewRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);

            // JavaScript is switched on once, when the renderer first gets an element.
            if (e.OldElement == null)
            {
                Control.Settings.JavaScriptEnabled = true;
            }

            // Handlers come off the old element so it no longer drives this renderer.
            if (e.OldElement is CustomWebView webView)
            {
                webView.EvalAsyncRequested -= WebView_EvalAsyncRequested;
                webView.ClearCookiesRequested -= WebView_ClearCookiesRequested;
            }

            if (e.NewElement is CustomWebView newWebView)
            {
                newWebView.EvalAsyncRequested += WebView_EvalAsyncRequested;
                newWebView.ClearCookiesRequested += WebView_ClearCookiesRequested;
            }
        }

        private void WebView_EvalAsyncRequested(TaskCompletionSource<string> tcs, string script)
        {
            if (Control != null)
            {
                try
                {
                    // The task completes later, when the WebView hands the script's result to
                    // ValueCallback.
                    Control.EvaluateJavascript(script, new ValueCallback(tcs));
                    return;
                }
                catch { }
            }

            // Without a native control, or when evaluation throws, the caller receives the string
            // "error" instead of a result.
            tcs.TrySetResult("error");
        }

        private void WebView_ClearCookiesRequested()
        {
            // Clears every cookie in the app-wide CookieManager, not only this view's; the null
            // callback means no completion is reported.
            CookieManager.Instance.RemoveAllCookies(null);
        }
    }

    public partial class ValueCallback : Java.Lang.Object, IValueCallback
    {
        private TaskCompletionSource<string> tcs;

        public ValueCallback(TaskCompletionSource<string> tcs)
        {
            this.tcs = tcs;
        }

        /// <summary>
        /// Completes the task with the value's text, the JSON of the script's result.
        /// </summary>
        public void OnReceiveValue(Java.Lang.Object value)
        {
            tcs.TrySetResult(value?.ToString());
        }
    }
}
