using LanreLio.QuaraFen.Common;
using LanreLio.QuaraFen.Controls;
using Xamarin.Forms;

namespace LanreLio.QuaraFen.Pages
{
    /// <summary>
    /// AutoLoginPage logs in with the saved credentials while it shows a progress bar; on failure
    /// the LoginPage follows
    /// </summary>
    public class AutoLoginPage : ContentPage
    {
        /// <summary>
        /// Hidden web view in which the login runs
        /// </summary>
        readonly CustomWebView webView = new CustomWebView { IsVisible = false };

        /// <summary>
        /// Defines the AutoLoginPage
        /// </summary>
        public AutoLoginPage()
        {
            Content = new StackLayout
            {
                Padding = 20,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new IndeterminateProgressBar { HeightRequest = 4, IsRunning = true },
                    webView
                }
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var username = Settings.Current.Username;
            var password = Settings.Current.Password;
            var result = await new LoginService().Login(username, password, webView);

            if (result.Item1)
            {
                LoginPage.LoginSucceeded(username, password);
            }
            else
            {
                App.Current.MainPage = new LoginPage();
            }
        }
    }
}
