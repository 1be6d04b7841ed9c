using System.Linq;
using System.Threading.Tasks;
using LanreLio.QuaraFen.Common;
using LanreLio.QuaraFen.Controls;
using LanreLio.QuaraFen.Pages;
using Xamarin.Forms;
using Xunit;

namespace LanreLio.QuaraFen.Tests
{
	/// <summary>
	/// Start, tutorial, login and auto-login, as the launcher starts the app.
	/// </summary>
	public class AppTests
	{
		[Fact]
		public async Task StartShowsTutorialUntilItIsDoneThenLoginPage()
		{
			// A new device opens on the tutorial; after TutorialDone is saved, a restart on the
			// same device must open the login page, so the flag has to be persisted.
			Phone.Start();
			Assert.IsType<TutorialPage>(App.Current.MainPage);

			await Phone.OnMain(() => Settings.Current.TutorialDone = true);
			Phone.Start(newDevice: false);
			Assert.IsType<LoginPage>(App.Current.MainPage);
		}

		[Fact]
		public async Task TutorialNextAndBackMoveThroughPagesAndFinishShowsLoginPage()
		{
			Phone.Start();
			await Phone.OnMain(() =>
			{
				var page = (TutorialPage)App.Current.MainPage;
				// The labels act as buttons through their first tap gesture recognizer, which
				// Phone.Tap fires.
				Label next = page.FindByName<Label>("lblNext"), back = page.FindByName<Label>("lblBack");
				var pages = page.FindByName<Grid>("viewContainer").Children;
				var dots = page.FindByName<StackLayout>("positionStack").Children.Cast<Image>().ToList();
				// On the first page the first dot shows the active image, so its source serves as
				// the marker for the active dot.
				var activeDot = dots[0].Source;
				Assert.False(back.IsVisible);

				// Three taps go from page 0 to page 3, the last one; the expected texts are the
				// German ones.
				Phone.Tap(next);
				Phone.Tap(next);
				Phone.Tap(next);
				Assert.Equal(new[] { false, false, false, true }, pages.Select(view => view.IsVisible));
				Assert.Equal(new[] { false, false, false, true }, dots.Select(dot => dot.Source == activeDot));
				Assert.Equal("Fertig", next.Text);
				Assert.True(back.IsVisible);

				Phone.Tap(back);
				Assert.True(pages[2].IsVisible);
				Assert.Equal("Weiter", next.Text);
				Phone.Tap(back);
				Phone.Tap(back);
				Assert.True(pages[0].IsVisible);
				Assert.Same(activeDot, dots[0].Source);
				Assert.False(back.IsVisible);

				// Three taps again reach the last page, and the fourth, on "Fertig", finishes the
				// tutorial.
				for (var tap = 0; tap < 4; tap++)
				{
					Phone.Tap(next);
				}
			});
			Assert.IsType<LoginPage>(App.Current.MainPage);
			Assert.True(Settings.Current.TutorialDone);
		}

		[Fact]
		public async Task TutorialPlacesImagesBesideTextInLandscapeAndBelowInPortrait()
		{
			Phone.Start();
			await Phone.OnMain(() =>
			{
				var page = (TutorialPage)App.Current.MainPage;
				Image t1i1 = page.FindByName<Image>("T1I1"), t2i2 = page.FindByName<Image>("T2I2");

				// In landscape, 800 by 400, the images sit in column 1 beside the text, the second
				// image spans two rows, and T2L2 is hidden; in portrait, 400 by 800, they move to
				// column 0 below the text.
				page.Layout(new Rectangle(0, 0, 800, 400));
				Assert.Equal((0, 1), (Grid.GetRow(t1i1), Grid.GetColumn(t1i1)));
				Assert.Equal((2, 1, 2), (Grid.GetRow(t2i2), Grid.GetColumn(t2i2), Grid.GetRowSpan(t2i2)));
				Assert.False(page.FindByName<Label>("T2L2").IsVisible);

				page.Layout(new Rectangle(0, 0, 400, 800));
				Assert.Equal((1, 0), (Grid.GetRow(t1i1), Grid.GetColumn(t1i1)));
				Assert.Equal((5, 0, 1), (Grid.GetRow(t2i2), Grid.GetColumn(t2i2), Grid.GetRowSpan(t2i2)));
				Assert.True(page.FindByName<Label>("T2L2").IsVisible);
			});
		}

		[Fact]
		public async Task LoginShowsPortalMessageForWrongPasswordAndPortalForRightOne()
		{
			var page = Phone.StartAtLoginPage();
			var error = page.FindByName<Label>("errorLabel");

			// A wrong password must keep the same page and show the portal's own error text in the
			// label.
			await Phone.Login(page, "anna", "wrong");
			await Phone.Until(() => error.IsVisible);
			Assert.Equal("Wrong user name or password.", error.Text);
			Assert.Same(page, App.Current.MainPage);

			await Phone.Login(page, "anna", "secret");
			await Phone.Until(() => App.Current.MainPage is PortalPage);
			// A successful login saves the credentials and turns auto-login on.
			Assert.Equal(("anna", "secret", true), (Settings.Current.Username, Settings.Current.Password, Settings.Current.Autologin));
			var portal = (CustomWebView)((PortalPage)App.Current.MainPage).Children[0].Content();
			// The greeting only appears when the web view has loaded the portal with a valid
			// session.
			await Phone.Until(async () => (await portal.EvalAsync("document.body.innerText")).Contains("Hello, anna"));

			// The session cookie still holds, so the login needs no credentials.
			var again = await Phone.OnMain(() => (LoginPage)(App.Current.MainPage = new LoginPage()));
			await Phone.Login(again, "", "");
			await Phone.Until(() => App.Current.MainPage is PortalPage);
		}

		[Fact]
		public async Task AutoLoginAtStartShowsPortalOrElseLoginPage()
		{
			Phone.StartWithSavedLogin();
			// A saved login first shows AutoLoginPage; with the right password it then goes on to
			// the portal, and with a wrong one it falls back to the login page.
			Assert.IsType<AutoLoginPage>(App.Current.MainPage);
			await Phone.Until(() => App.Current.MainPage is PortalPage);

			Phone.StartWithSavedLogin("wrong");
			Assert.IsType<AutoLoginPage>(App.Current.MainPage);
			await Phone.Until(() => App.Current.MainPage is LoginPage);
		}
	}
}
