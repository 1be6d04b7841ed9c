using LanreLio.QuaraFen.Common;
using LanreLio.QuaraFen.Pages;
using Xamarin.Forms;

namespace LanreLio.QuaraFen
{
    public partial class App : Application
    {
        /// <summary>
        /// Starts with the tutorial until it was finished once, then with the auto-login when the
        /// last login was saved, else with the login page.
        /// </summary>
        public App()
        {
            InitializeComponent();

            if (!Settings.Current.TutorialDone)
            {
                MainPage = new TutorialPage();
            }
            else if (Settings.Current.Autologin)
            {
                MainPage = new AutoLoginPage();
            }
            else
            {
                MainPage = new LoginPage();
            }
        }
    }
}
