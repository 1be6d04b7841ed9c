/*
 * Starts logged in at the portal as anna and waits until the hub stub holds the device token with
 * the single tag "17". Each test then uses one control of the settings view on the main thread and
 * waits for the hub, the settings or the pages to change. The hub stub keeps its registrations in
 * a static table that outlives app restarts, so Registered and Unregistered poll that table.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Preferences;
using LanreLio.QuaraFen.Common;
using LanreLio.QuaraFen.Controls;
using LanreLio.QuaraFen.Droid.Helper;
using LanreLio.QuaraFen.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace LanreLio.QuaraFen.Tests
{
	/// <summary>
	/// The settings view on PortalPage, logged in as anna (id 17), through the view's own handlers.
	/// </summary>
	public class SettingsViewTests
	{
		/// <summary>
		/// Register stores the very tags array it is given, so a new registration always replaces
		/// the array; passing the old array waits for a re-registration even when its tags are the
		/// same. The comparison is by reference, and with previous null any array with tag "17" is
		/// enough.
		/// </summary>
		static Task Registered(string token, string[] previous = null) => Phone.Until(() =>
			PushHelper.NotificationHub.Registrations.TryGetValue(token, out var tags) && tags.SequenceEqual(new[] { "17" }) && tags != previous);

		static Task Unregistered(string token) => Phone.Until(() => !PushHelper.NotificationHub.Registrations.ContainsKey(token));

		[Fact]
		public async Task PushSwitchUnregistersAndRegistersTokenWithUserId()
		{
			var view = await Phone.StartAtPortal();
			var token = Settings.Current.DeviceToken;
			await Registered(token);
			var pushSwitch = view.FindByName<Switch>("pushSwitch");

			// Switching push off must remove the token from the hub and save PushEnabled as false;
			// switching it on registers the token again with the user id.
			await Phone.OnMain(() => pushSwitch.IsToggled = false);
			await Unregistered(token);
			Assert.False(Settings.Current.PushEnabled);

			await Phone.OnMain(() => pushSwitch.IsToggled = true);
			await Registered(token);
		}

		[Fact]
		public async Task SoundRowOpensNotificationSettingsFromOreoAndFlipsSoundBelow()
		{
			var view = await Phone.StartAtPortal();
			var token = Settings.Current.DeviceToken;
			await Registered(token);
			var soundSwitch = view.FindByName<Switch>("soundSwitch");
			// Cleared so that Single sees only the intent from this tap.
			Context.StartedActivities.Clear();

			// At SDK 33 tapping the row opens the system's notification settings for the app
			// package and leaves the sound setting on.
			await Phone.OnMain(() => Phone.Tap((View)soundSwitch.Parent));
			Assert.Equal("android.settings.APP_NOTIFICATION_SETTINGS", Context.StartedActivities.Single().Action);
			Assert.Equal("com.lanrelio.quarafen", Context.StartedActivities.Single().Extras["android.provider.extra.APP_PACKAGE"]);
			Assert.True(Settings.Current.PushSoundEnabled);

			Build.VERSION.SdkInt = (BuildVersionCodes)25;
			try
			{
				// Taken before the tap so that Registered below waits for the re-registration the
				// tap causes.
				var registration = PushHelper.NotificationHub.Registrations[token];
				await Phone.OnMain(() => Phone.Tap((View)soundSwitch.Parent));
				Assert.False(soundSwitch.IsToggled);
				Assert.False(Settings.Current.PushSoundEnabled);
				// Sound off must also be written to Android's default shared preferences.
				Assert.False(PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).GetBoolean("PushSoundEnabled", true));
				await Registered(token, registration);
				// The one activity is still the earlier one, so below Oreo the tap started none.
				Assert.Single(Context.StartedActivities);
			}
			finally
			{
				Build.VERSION.SdkInt = (BuildVersionCodes)33;
			}
		}

		[Fact]
		public async Task LanguageChoiceRebuildsAppInItAndCancelChangesNothing()
		{
			var view = await Phone.StartAtPortal();
			var portal = App.Current.MainPage;
			string choice = null;
			// Answers every action sheet: Cancel while choice is null, otherwise the chosen name;
			// the subscription is removed in the finally block.
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) => sheet.SetResult(choice ?? sheet.Cancel));
			var hubLog = new StringWriter();
			var stdout = Console.Out;
			// Console output is captured to read the hub stub's printed lines, and restored in the
			// finally block.
			Console.SetOut(hubLog);
			try
			{
				var languageRow = (View)view.FindByName<Label>("languageName").Parent;
				// Cancel must keep the same portal page and leave no language saved.
				await Phone.OnMain(() => Phone.Tap(languageRow));
				Assert.Same(portal, App.Current.MainPage);
				Assert.Null(Settings.Current.Language);

				// Choosing Français saves "fr" and rebuilds the app through AutoLoginPage, which
				// logs in again.
				choice = "Français";
				await Phone.OnMain(() => Phone.Tap(languageRow));
				Assert.Equal("fr", Settings.Current.Language);
				Assert.IsType<AutoLoginPage>(App.Current.MainPage);
				await Phone.Until(() => App.Current.MainPage is PortalPage);
			}
			finally
			{
				MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
				Console.SetOut(stdout);
			}
			// The language switch must have unregistered the token on its way.
			Assert.Contains("hub: unregistered " + Settings.Current.DeviceToken, hubLog.ToString());

			var tabs = ((PortalPage)App.Current.MainPage).Children;
			var webView = (CustomWebView)tabs[0].Content();
			// EvalAsync gives the result JSON-encoded, hence the quotes; "fr" here shows that the
			// portal was opened with the new language.
			await Phone.Until(async () => await webView.EvalAsync("document.documentElement.lang") == "\"fr\"");
			// The tab title and the settings labels must now be French.
			Assert.Equal(("Réglages", "Son", "Français"), (tabs[1].Title, tabs[1].Content().FindByName<Label>("soundText").Text, tabs[1].Content().FindByName<Label>("languageName").Text));
		}

		[Fact]
		public async Task LogoutForgetsSessionShowsLoginPageAndUnregisters()
		{
			var view = await Phone.StartAtPortal();
			var token = Settings.Current.DeviceToken;
			await Registered(token);

			// The logout button is the view's only CustomButton; logging out must turn auto-login
			// off, show the login page and unregister the token.
			await Phone.OnMain(() => ((IButtonController)view.Descendants().OfType<CustomButton>().Single()).SendClicked());
			Assert.False(Settings.Current.Autologin);
			var page = Assert.IsType<LoginPage>(App.Current.MainPage);
			await Unregistered(token);

			// Without the session cookie a wrong password no longer gets in.
			await Phone.Login(page, "anna", "wrong");
			// The portal answers with its error, so the error label becomes visible.
			await Phone.Until(() => page.FindByName<Label>("errorLabel").IsVisible);
		}
	}
}
