using System;
using LanreLio.QuaraFen.Common;
using LanreLio.QuaraFen.DependencyInterfaces;
using LanreLio.QuaraFen.Pages;
using Xamarin.Forms;

namespace LanreLio.QuaraFen
{
    /// <summary>
    /// LoginPage logs in to the portal with the typed credentials, in a hidden web view
    /// </summary>
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Defines the LoginPage
        /// </summary>
        public LoginPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Saves the credentials for the next start, registers push when enabled and shows the
        /// portal; LoginPage and AutoLoginPage both end a successful login here.
        /// </summary>
        public static void LoginSucceeded(string username, string password)
        {
            Settings.Current.Username = username;
            Settings.Current.Password = password;
            Settings.Current.Autologin = true;

            if (Settings.Current.PushEnabled)
            {
                DependencyService.Get<PushHelperBase>().RegisterPush();
            }

            App.Current.MainPage = new PortalPage();
        }

        /// <summary>
        /// Clicked event handler of the login button; a failure shows the portal's message, or a
        /// generic one when the portal gave none
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void LoginButton_Clicked(object sender, EventArgs e)
        {
            loginButton.IsEnabled = false;
            errorLabel.IsVisible = false;
            progressBar.IsRunning = true;

            var (success, message) = await new LoginService().Login(usernameEntry.Text, passwordEntry.Text, webView);

            progressBar.IsRunning = false;
            loginButton.IsEnabled = true;

            if (success)
            {
                LoginSucceeded(usernameEntry.Text, passwordEntry.Text);
                return;
            }

            errorLabel.Text = message ?? TranslationService.Current.GetLocalizedString("LoginError");
            errorLabel.IsVisible = true;
        }
    }
}
