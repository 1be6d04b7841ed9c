using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Webkit;
using LanreLio.QuaraFen.Common;
using LanreLio.QuaraFen.Controls;
using LanreLio.QuaraFen.Droid;
using LanreLio.QuaraFen.Pages;
using LanreLio.QuaraFen.Views;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanreLio.QuaraFen.Tests
{
	/// <summary>
	/// The portal stand-in, started once on a free loopback port, and the app started by the launcher on a new device (data folder, no cookies).
	/// </summary>
	static class Phone
	{
		public static readonly string PortalUrl;

		static Phone()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			var portal = Assembly.Load("Portal").EntryPoint;
			Task.Run(() => portal.Invoke(null, new object[] { new[] { "--urls", url, "--Logging:LogLevel:Default=Warning" } }));
			Environment.SetEnvironmentVariable("QUARAFEN_URL", PortalUrl = url);
			using (var client = new HttpClient())
			{
				while (!client.GetAsync(url + "/login").ContinueWith(get => get.IsCompletedSuccessfully).Result)
				{
					Thread.Sleep(100);
				}
			}
		}

		public static string DataDir => Environment.GetEnvironmentVariable("ANDROID_DATA_DIR");

		public static MainActivity Start(bool newDevice = true)
		{
			if (newDevice)
			{
				Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", Directory.CreateTempSubdirectory("quarafen-test").FullName);
				CookieManager.Instance.RemoveAllCookies(null);
			}
			return Launcher.Program.Start();
		}

		/// <summary>
		/// A device whose user finished the tutorial, with these settings saved: the next start shows the page they lead to.
		/// </summary>
		public static MainActivity StartWith(Action<Settings> saved)
		{
			Start();
			OnMain(() => saved(Settings.Current)).Wait();
			return Start(newDevice: false);
		}

		public static LoginPage StartAtLoginPage()
		{
			StartWith(settings => settings.TutorialDone = true);
			return (LoginPage)App.Current.MainPage;
		}

		public static void StartWithSavedLogin(string password = "secret") => StartWith(settings =>
		{
			settings.TutorialDone = settings.Autologin = true;
			settings.Username = "anna";
			settings.Password = password;
		});

		/// <summary>
		/// Logged in as anna (id 17) by the auto-login; gives the settings tab.
		/// </summary>
		public static async Task<PushSettingsView> StartAtPortal()
		{
			StartWithSavedLogin();
			await Until(() => App.Current.MainPage is PortalPage);
			return (PushSettingsView)((PortalPage)App.Current.MainPage).Children[1].Content();
		}

		public static View Content(this Page page) => ((ContentPage)page).Content;

		public static Task OnMain(Action action) => Device.InvokeOnMainThreadAsync(action);

		public static Task<T> OnMain<T>(Func<T> function) => Device.InvokeOnMainThreadAsync(function);

		public static void Tap(View view) => ((TapGestureRecognizer)view.GestureRecognizers[0]).SendTapped(view);

		public static Task Login(LoginPage page, string username, string password) => OnMain(() =>
		{
			page.FindByName<Entry>("usernameEntry").Text = username;
			page.FindByName<Entry>("passwordEntry").Text = password;
			((IButtonController)page.FindByName<CustomButton>("loginButton")).SendClicked();
		});

		public static Task Until(Func<bool> condition) => Until(() => Task.FromResult(condition()));

		/// <summary>
		/// Checks the condition on the main thread until it holds, for 30 seconds at most.
		/// </summary>
		public static async Task Until(Func<Task<bool>> condition)
		{
			for (var waited = 0; !await Device.InvokeOnMainThreadAsync(condition); waited += 100)
			{
				Assert.True(waited < 30000, "timed out");
				await Task.Delay(100);
			}
		}
	}
}
