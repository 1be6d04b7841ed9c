using System;
using LanreLio.QuaraFen.Controls;
using System.Threading.Tasks;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace LanreLio.QuaraFen.Common
{
	public class LoginService
	{
		#region Fields

		TaskCompletionSource<bool> _loginNavigationTaskSource;

		#endregion

		#region Public Methods

		public async Task<Tuple<bool, string>> Login(string username, string password, CustomWebView webView)
		{
			// Subscribe before setting Source so the first page load's Navigated event is not
			// missed.
			webView.Navigated += WebView_Navigated;

			// Each wait needs a fresh source, because a completed one cannot signal another
			// navigation.
			_loginNavigationTaskSource = new TaskCompletionSource<bool>();

			webView.Source = new Xamarin.Forms.UrlWebViewSource
			{
				Url = Constants.GetUrl(Area.Login)
			};

			await _loginNavigationTaskSource.Task;

			// Check if logged in from cookie
			var cookieCheckState = await GetLoginState(webView);
			if (cookieCheckState.Item1) 
			{
				webView.Navigated -= WebView_Navigated;
				return cookieCheckState;
			}

			_loginNavigationTaskSource = new TaskCompletionSource<bool>();

			var loginJs = await GetJs("loginScript.js");
			// Escaping keeps quotes, backslashes or line breaks in the credentials from ending the
			// string literals in the script.
			loginJs = loginJs.Replace("{0}", EscapeJs(username)).Replace("{1}", EscapeJs(password));

			var loginFormResult = await webView.EvalAsync(loginJs);
			// Only "0" from the login script leads to waiting for the post-submit navigation; any
			// other value returns failure with no message.
			if (loginFormResult == "0") 
			{
				var success = await _loginNavigationTaskSource.Task;

				// On Mac arm platform, "navigated" event is sometimes called even though not all js is loaded.
				// Therefore, we have to check again if we are logged in.
				_loginNavigationTaskSource = new TaskCompletionSource<bool>();

				if (success) 
				{
					var (isLoggedIn, errorMessage) = await GetLoginState(webView);

					// Not logged in but with no error text means the page may still be loading.
					if (!isLoggedIn && errorMessage == null) 
					{
						// After logging in, if ready.state is complete for webview can be loaded completely or not is not reliable.
						// Therefore, wait for another navigation or at most 10 seconds, then re-check.
						await Task.WhenAny(_loginNavigationTaskSource.Task, Task.Delay(TimeSpan.FromSeconds(10)));
					}

					webView.Navigated -= WebView_Navigated;

					return await GetLoginState(webView);
				} 
			} 

			webView.Navigated -= WebView_Navigated;

			return Tuple.Create(false, (string)null);
		}

		private async Task<Tuple<bool, string>> GetLoginState(CustomWebView webView) 
		{

			var loginResultJs = await GetJs("getLoginResult.js");

			var loginTestResult = await webView.EvalAsync(loginResultJs);
			// Script results arrive as JSON-encoded strings, so surrounding quotes are stripped
			// before comparing.
			loginTestResult = loginTestResult.Trim('"');


			if (loginTestResult == "0") 
			{
				return Tuple.Create(true, (string)null);
			} 
			else 
			{
				// Non-numeric text is taken as the portal's error message; numeric codes other
				// than "0" give failure with no message.
				if (!string.IsNullOrWhiteSpace(loginTestResult) && !int.TryParse(loginTestResult, out var _))
				{
					return Tuple.Create(false, loginTestResult);
				} 

				return Tuple.Create(false, (string)null);
			}
		}

		private static string EscapeJs(string value)
		{
			if (value == null)
			{
				return null;
			}

			return value
				.Replace("\\", "\\\\")
				.Replace("'", "\\'")
				.Replace("\"", "\\\"")
				.Replace("`", "\\`")
				.Replace("\r", "\\r")
				.Replace("\n", "\\n")
				.Replace("\u2028", "\\u2028")
				.Replace("\u2029", "\\u2029");
		}

		public static Task<string> GetJs(string filename)
		{
			return Task.Run(() => 
			{
				var assembly = typeof(LoginService).GetTypeInfo().Assembly;
				// Scripts are embedded resources under the LanreLio.QuaraFen.Data prefix.
				Stream stream = assembly.GetManifestResourceStream($"LanreLio.QuaraFen.Data.{filename}");
				if (stream != null)
				{
					using (StreamReader reader = new StreamReader(stream))
					{
						return reader.ReadToEnd();
					}
				}
				else
				{
					throw new InvalidOperationException($"Stream for file '{filename}' could not be found!");
				}
			});

		}

		#endregion

		#region Event Handlers

		private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
		{
			// TrySetResult, because further navigations can fire after the source is already
			// completed.
			_loginNavigationTaskSource?.TrySetResult(true);
		}

		#endregion
	}
}
