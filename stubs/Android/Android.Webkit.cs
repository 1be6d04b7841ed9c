// Stand-in of Android.Webkit: each WebView is a tab of one shared headless Chromium (Debian's), driven through PuppeteerSharp.
using System;
using System.Text.Json;
using System.Threading.Tasks;
using Android.OS;
using PuppeteerSharp;

namespace Android.Webkit
{
	public interface IValueCallback
	{
		void OnReceiveValue(Java.Lang.Object value);
	}

	public class WebSettings
	{
		public bool JavaScriptEnabled { get; set; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageFinished(WebView view, string url)
		{
		}
	}

	public class WebView : Android.Views.View
	{
		/// <summary>
		/// One browser for all web views, so they share cookies as on a phone; closed when the process ends.
		/// </summary>
		internal static readonly Lazy<Task<IBrowser>> Browser = new Lazy<Task<IBrowser>>(() => Task.Run(async () =>
		{
			var browser = await Puppeteer.LaunchAsync(new LaunchOptions
			{
				ExecutablePath = "/usr/bin/chromium",
				Headless = true,
				Args = new[] { "--no-sandbox", "--headless", "--disable-gpu", "--no-first-run", "--disable-background-networking", "--disable-component-update", "--disable-sync" }
			});
			AppDomain.CurrentDomain.ProcessExit += (s, e) => browser.CloseAsync().Wait();
			return browser;
		}));

		Task<IPage> _page;
		WebViewClient _client;

		public WebSettings Settings { get; } = new WebSettings();

		public void SetWebViewClient(WebViewClient client) => _client = client;

		/// <summary>
		/// The tab opens at first use; every page load raises OnPageFinished on the main thread.
		/// </summary>
		Task<IPage> Page => _page ??= Task.Run(async () =>
		{
			var page = await (await Browser.Value).NewPageAsync();
			page.Load += (s, e) => Looper.Post(() => _client?.OnPageFinished(this, page.Url));
			return page;
		});

		public void LoadUrl(string url)
		{
			Task.Run(async () =>
			{
				try
				{
					await (await Page).GoToAsync(url);
				}
				catch (PuppeteerException e)
				{
					Console.WriteLine("web view: " + e.Message);
				}
			});
		}

		/// <summary>
		/// The callback gets, on the main thread, the JSON text of the script's value: "null" for undefined.
		/// </summary>
		public void EvaluateJavascript(string script, IValueCallback resultCallback)
		{
			Task.Run(async () =>
			{
				string json;
				try
				{
					json = (await (await Page).EvaluateExpressionAsync<JsonElement?>(script))?.GetRawText() ?? "null";
				}
				catch (PuppeteerException)
				{
					json = "null";
				}
				Looper.Post(() => resultCallback?.OnReceiveValue(new Java.Lang.String(json)));
			});
		}
	}

	public class CookieManager
	{
		public static CookieManager Instance { get; } = new CookieManager();

		/// <summary>
		/// Clears every cookie of the shared browser before it returns.
		/// </summary>
		public void RemoveAllCookies(IValueCallback callback)
		{
			Task.Run(async () =>
			{
				var browser = await WebView.Browser.Value;
				await browser.DeleteCookieAsync(await browser.GetCookiesAsync());
			}).GetAwaiter().GetResult();
			callback?.OnReceiveValue(new Java.Lang.String("true"));
		}
	}
}
