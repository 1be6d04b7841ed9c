/*
 * Drives the Android services that the shared code reaches through DependencyService or statics,
 * and checks their effects on the stubbed Android state: posted notifications, saved settings,
 * downloaded files, cultures and the finishing activity. Every test except the MD5 one first
 * starts the app through Phone, which gives it a new data folder. Build.VERSION.SdkInt and the
 * LANG variable are process-wide. Tests that change them set them back, in a finally block where
 * one is used, so later tests are not affected. This only holds because Phone turns off parallel
 * test runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Firebase.Iid;
using Firebase.Messaging;
using LanreLio.QuaraFen.Common;
using LanreLio.QuaraFen.Controls;
using LanreLio.QuaraFen.DependencyInterfaces;
using LanreLio.QuaraFen.Droid.Helper;
using LanreLio.QuaraFen.Droid.Renderers;
using LanreLio.QuaraFen.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using MD5CryptoServiceProvider = LanreLio.QuaraFen.Common.MD5CryptoServiceProvider;

namespace LanreLio.QuaraFen.Tests
{
	/// <summary>
	/// Push messages, the token, the dependency services and the renderers of the Android part, as the shared code reaches them.
	/// </summary>
	public class AndroidTests
	{
		/// <summary>
		/// Builds a message with title and body in its data; a null title stays a null entry, which
		/// the test's first step relies on.
		/// </summary>
		static RemoteMessage Message(string title, string body) => new RemoteMessage("sender", new Dictionary<string, string> { { "title", title }, { "body", body } });

		[Fact]
		public async Task MessageWithTitleAndBodyIsShownUnlessPushIsOff()
		{
			Phone.Start();
			var notifications = NotificationManager.FromContext(Android.App.Application.Context);
			// Starting the app must already have created the service's channel; the list is then
			// cleared so only this test's messages are counted.
			Assert.Contains(FirebaseNotificationService.ChannelId, notifications.Channels.Keys);
			notifications.Notifications.Clear();
			var service = new FirebaseNotificationService();

			// A message without a title must post nothing.
			service.OnMessageReceived(Message(null, "body"));
			Assert.Empty(notifications.Notifications);

			service.OnMessageReceived(Message("title", "body"));
			// The notification is expected under key 1, its notification id.
			var shown = notifications.Notifications[1];
			Assert.Equal(("title", "body", FirebaseNotificationService.ChannelId), (shown.Title, shown.Text, shown.ChannelId));

			// Restored in the finally block, so a failing assert does not leave later tests below
			// Oreo.
			Build.VERSION.SdkInt = (BuildVersionCodes)25;
			try
			{
				service.OnMessageReceived(Message("older", "body"));
				// This message lands on the same key 1 and replaces the earlier one; below API 26
				// there are no channels to carry the sound, so the notification itself must have
				// one.
				Assert.NotNull(notifications.Notifications[1].Sound);
			}
			finally
			{
				Build.VERSION.SdkInt = (BuildVersionCodes)33;
			}

			// PushEnabled is changed on the main thread, where the app's settings live; after
			// that, the same message must post nothing.
			await Phone.OnMain(() => Settings.Current.PushEnabled = false);
			notifications.Notifications.Clear();
			service.OnMessageReceived(Message("title", "body"));
			Assert.Empty(notifications.Notifications);
		}

		[Fact]
		public async Task TokenRefreshSavesTokenThatPushHelperUses()
		{
			Phone.Start();
			// The task must already be complete right after Start, because the launcher delivers
			// the token synchronously before returning.
			Assert.Equal(TaskStatus.RanToCompletion, PushHelper.DeviceTokenTaskSource.Task.Status);
			Assert.Equal(FirebaseInstanceId.Instance.Token, Settings.Current.DeviceToken);
			Assert.Equal(FirebaseInstanceId.Instance.Token, await PushHelper.Current.GetDeviceToken());
		}

		[Fact]
		public async Task WebServicePostsFormAndSavesDownload()
		{
			Phone.Start();
			var webService = DependencyService.Get<IWebService>();
			Dictionary<string, string> Form(string password) => new Dictionary<string, string> { { "username", "anna" }, { "password", password } };

			// The portal answers anna's id "17" for the right password and "0" for a wrong one;
			// port 1 on loopback refuses the connection, and Post is expected to give "" there
			// rather than throw.
			Assert.Equal("17", await webService.Post(Phone.PortalUrl + "/userid", Form("secret")));
			Assert.Equal("0", await webService.Post(Phone.PortalUrl + "/userid", Form("wrong")));
			Assert.Equal("", await webService.Post("http://127.0.0.1:1/userid", Form("secret")));

			// Any URL is saved as a download, here the login page's HTML; the byte comparison
			// holds because /login without a session cookie returns the same form every time, and
			// Single holds because the data folder is new.
			Assert.True(await webService.SaveImageToGallery(Phone.PortalUrl + "/login"));
			var saved = Directory.GetFiles(Path.Combine(Phone.DataDir, Android.OS.Environment.DirectoryDownloads)).Single();
			Assert.Equal(await new HttpClient().GetByteArrayAsync(Phone.PortalUrl + "/login"), File.ReadAllBytes(saved));
			// A string that is not a URL must give false, not an exception.
			Assert.False(await webService.SaveImageToGallery("not a url"));
		}

		[Theory]
		[InlineData("gsw_CH.UTF-8", "de-CH")]
		[InlineData("ms_MY", "ms")]
		[InlineData("in_ID", "id-ID")]
		[InlineData("fr_FR.UTF-8", "fr-FR")]
		public void LocalizeMapsAndroidLocaleToCulture(string lang, string culture)
		{
			Phone.Start();
			// The saved value may be null; setting null back removes the variable again.
			var saved = System.Environment.GetEnvironmentVariable("LANG");
			System.Environment.SetEnvironmentVariable("LANG", lang);
			try
			{
				Assert.Equal(culture, DependencyService.Get<ILocalize>().GetCurrentCultureInfo().Name);
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("LANG", saved);
			}
		}

		[Fact]
		public void PlatformServicesAnswerFromManifestSdkAndActivity()
		{
			var activity = Phone.Start();
			// The version comes from the app's manifest.
			Assert.Equal("1.0.1", DependencyService.Get<IAppVersionService>().AppVersion);

			var culture = CultureInfo.CurrentUICulture;
			// SetLocale changes the thread's UI culture; both cultures are then set back to the
			// saved one so later tests keep their culture.
			DependencyService.Get<ILocalize>().SetLocale(new CultureInfo("it"));
			Assert.Equal("it", CultureInfo.CurrentUICulture.Name);
			CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;

			var platformHelper = DependencyService.Get<IPlatformHelper>();
			// The Oreo check is true at the default SDK 33 and false at 25.
			Assert.True(platformHelper.IsAndroidOreoOrGreater());
			Build.VERSION.SdkInt = (BuildVersionCodes)25;
			Assert.False(platformHelper.IsAndroidOreoOrGreater());
			Build.VERSION.SdkInt = (BuildVersionCodes)33;

			platformHelper.CloseApp();
			// CloseApp must finish the activity that Start returned.
			Assert.True(activity.IsFinishing);
		}

		[Fact]
		public async Task LoginPageEntriesAreTransparentAndProgressBarShowsWhileRunning()
		{
			var page = Phone.StartAtLoginPage();
			// The two entries are found as children of the username entry's parent; with ?. a
			// missing background makes the assert fail on null instead of throwing.
			var entries = page.FindByName<Entry>("usernameEntry").Parent.LogicalChildren.OfType<Entry>().ToList();
			Assert.Equal(2, entries.Count);
			Assert.All(entries, entry => Assert.Equal(Android.Graphics.Color.Transparent, ((CustomTextBoxRenderer)Platform.GetRenderer(entry)).Control.Background?.Color));

			var progressBar = page.FindByName<IndeterminateProgressBar>("progressBar");
			await Phone.OnMain(() => progressBar.IsRunning = true);
			// Visibility is checked after a half-second wait, giving the bar time to show; hiding
			// is then awaited for up to Until's 30 seconds.
			await Task.Delay(500);
			Assert.True(await Phone.OnMain(() => progressBar.IsVisible));
			await Phone.OnMain(() => progressBar.IsRunning = false);
			await Phone.Until(() => !progressBar.IsVisible);
		}

		[Fact]
		public void MD5CryptoServiceProviderGivesMD5Digest()
		{
			var md5 = new MD5CryptoServiceProvider();
			// Hashing other input first checks that an earlier call leaves nothing behind; the
			// expected value is the standard MD5 digest of "abc".
			md5.ComputeHash(Encoding.ASCII.GetBytes("other"));
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Convert.ToHexStringLower(md5.ComputeHash(Encoding.ASCII.GetBytes("abc"))));
		}
	}
}
