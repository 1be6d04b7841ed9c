/*
 * Script evaluation and cookie clearing are handed off as events for a subscriber to carry out.
 * EvalAsync's task finishes only when a subscriber completes the passed source.
 */
using System.Threading.Tasks;
using System;
using Xamarin.Forms;

namespace LanreLio.QuaraFen.Controls
{
	public class CustomWebView : WebView
	{
		public async Task<string> EvalAsync(string script)
		{
			var tComplete = new TaskCompletionSource<string>();

			EvalAsyncRequested?.Invoke(tComplete, script);

			return await tComplete.Task;
		}

		public void ClearCookies() 
		{
			ClearCookiesRequested?.Invoke();
		}

		public event Action<TaskCompletionSource<string>, string> EvalAsyncRequested;
		public event Action ClearCookiesRequested;
	}
}
