using System;
using System.Threading.Tasks;
using LanreLio.QuaraFen.Common;
using LanreLio.QuaraFen.DependencyInterfaces;
using LanreLio.QuaraFen.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanreLio.QuaraFen.Views
{
    /// <summary>
    /// PushSettingsView displayes the settings for the Notifications and Language and Logout
    /// </summary>
    public partial class PushSettingsView : ContentView
    {
        /// <summary>
        /// Defines the PushSettingsView
        /// </summary>
        public PushSettingsView()
        {
            InitializeComponent();
            pushSwitch.IsToggled = Settings.Current.PushEnabled;
            soundSwitch.IsToggled = Settings.Current.PushSoundEnabled;
            // This reads the saved language, so it has to run after InitializeComponent creates
            // languageName.
            UpdateLanguageName();

            // create an bold string for an advice
            FormattedString fs;
            // iOS and Android get separate text keys and styling; only on Android is the advice in
            // italics.
            if (Device.RuntimePlatform == "iOS")
            {
                pushLabel.Text = TranslationService.Current.GetLocalizedString("SettingPushIOS");
                pushText.Text = TranslationService.Current.GetLocalizedString("SettingTextPushIOS");
                soundText.Text = TranslationService.Current.GetLocalizedString("SettingTextSoundIOS");

                // Construct a FormattedString
                FormattedString adviceFS = new FormattedString();
                adviceFS.Spans.Add(new Span { Text = TranslationService.Current.GetLocalizedString("SettingPushAdviceBoldStart"), FontAttributes = FontAttributes.Bold });
                adviceFS.Spans.Add(new Span { Text = TranslationService.Current.GetLocalizedString("SettingPushAdviceIOS") });

                // Assign it to the Formatted Text of a Label
                adviceText.FormattedText = adviceFS;
            }
            else
            {
                pushLabel.Text = TranslationService.Current.GetLocalizedString("SettingPushAndroid");
                pushText.Text = TranslationService.Current.GetLocalizedString("SettingTextPushAndroid");
                soundText.Text = TranslationService.Current.GetLocalizedString("SettingTextSoundAndroid");

                // Construct a FormattedString
                FormattedString adviceFS = new FormattedString();
                adviceFS.Spans.Add(new Span { Text = TranslationService.Current.GetLocalizedString("SettingPushAdviceBoldStart"), FontAttributes = FontAttributes.Bold | FontAttributes.Italic});
                adviceFS.Spans.Add(new Span { Text = TranslationService.Current.GetLocalizedString("SettingPushAdviceAndroid"), FontAttributes = FontAttributes.Italic });

                // Assign it to the Formatted Text of a Label
                adviceText.FormattedText = adviceFS;
            }

            // Construct a FormattedString
            fs = new FormattedString();
            // The logout advice uses the same styling on both platforms.
            fs.Spans.Add(new Span { Text = TranslationService.Current.GetLocalizedString("SettingLogoutAdviceBoldStart"), FontAttributes = FontAttributes.Bold | FontAttributes.Italic });
            fs.Spans.Add(new Span { Text = TranslationService.Current.GetLocalizedString("SettingLogoutAdvice"), FontAttributes = FontAttributes.Italic });

            // Assign it to the Formatted Text of a Label
            logoutAdviceText.FormattedText = fs;



        }

        /// <summary>
        /// Language names
        /// </summary>
        private string[] options = { "Deutsch", "English", "Français", "Español", "Italiano" };

        /// <summary>
        /// change the Textlabel to the right translation
        /// </summary>
        private void UpdateLanguageName()
        {
            string lang = Settings.Current.Language;
            if (string.IsNullOrEmpty(lang))
            {
                // When no language has been saved yet, the app default is used for the display
                // name.
                lang = Constants.Language;
            }

            switch (lang)
            {
                case "de":
                    languageName.Text = options[0];
                    break;
                case "en":
                    languageName.Text = options[1];
                    break;
                case "fr":
                    languageName.Text = options[2];
                    break;
                case "es":
                    languageName.Text = options[3];
                    break;
                case "it":
                    languageName.Text = options[4];
                    break;
                // An unknown code leaves whatever text languageName already had.
                default:
                    // do nothing
                    break;
            }
        }

        /// <summary>
        /// Toggle event handler, if normal Push is toggled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PushSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // only call, if setting has changed
            if (Settings.Current.PushEnabled != pushSwitch.IsToggled)
            {
                // Register / Unregister Push
                if (pushSwitch.IsToggled)
                {
                    // Register
                    DependencyService.Get<PushHelperBase>().RegisterPush();
                }
                else
                {
                    // Unregister
                    DependencyService.Get<PushHelperBase>().UnregisterPush();
                }
            }

            // Save setting
            Settings.Current.PushEnabled = pushSwitch.IsToggled;
        }

        /// <summary>
        /// Tapped event handler, if silent Push is toggled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SoundSwitch_Tapped(object sender, EventArgs e)
        {
            var platformHelper = DependencyService.Get<IPlatformHelper>();
            // The system settings open on every platform; only older Android versions also toggle
            // the value inside the app.
            platformHelper.OpenSystemAppSettings();

            // ios settings or android oreo and greater
            if(Device.RuntimePlatform == "iOS" || platformHelper.IsAndroidOreoOrGreater())
            {
                // Here the sound setting is managed in the system settings, so the app's own value
                // stays unchanged.
                soundSwitch.IsEnabled = true;
            }
            else
            {
                // Save setting
                Settings.Current.PushSoundEnabled = soundSwitch.IsToggled = !soundSwitch.IsToggled;

                // Change Channel settings
                if (Settings.Current.PushEnabled)
                {
                    // Register / Unregister Push
                    soundSwitch.IsEnabled = false;

                    // Re-registering applies the new sound setting. The switch stays disabled
                    // meanwhile so a second tap cannot overlap this sequence.
                    DependencyService.Get<PushHelperBase>().UnregisterPush();

                    // wait for unregister
                    await Task.Delay(500);

                    // The 500 ms pause gives the unregister call time to finish before registering
                    // again.
                    DependencyService.Get<PushHelperBase>().RegisterPush();

                    soundSwitch.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Tapped event handler, if the language option is tapped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Language_Tapped(object sender, EventArgs e)
        {
            // Show SelectLanguage button and relaod LoginPage
            var messageDialog = Application.Current.MainPage.DisplayActionSheet(
                TranslationService.Current.GetLocalizedString("LanguageDialogTitle"),
                TranslationService.Current.GetLocalizedString("LanguageDialogCancel"),
                null,
                options);

            // which button was pressed
            string language = null;
            // Cancel, or a tap outside the sheet, gives a result that matches no option, so language
            // stays null and nothing changes.
            var result = await messageDialog;

            if (result == options[0])
            {
                language = "de";
            }
            else if (result == options[1])
            {
                language = "en";
            }
            else if (result == options[2])
            {
                language = "fr";
            }
            else if (result == options[3])
            {
                language = "es";
            }
            else if (result == options[4])
            {
                language = "it";
            }

            // apply the language when it has changed
            if (language != null && language != Settings.Current.Language)
            {
                // Cookies are cleared and push is unregistered, then a new AutoLoginPage rebuilds
                // the whole UI in the new language.
                TranslationService.Current.UpdateLanguage(language);

                // Clear cache, to also change language on website
                webview.ClearCookies();

                // push changed, therfore unregister push
                DependencyService.Get<PushHelperBase>().UnregisterPush();

                // reset view
                App.Current.MainPage = new AutoLoginPage();
            }
        }

        /// <summary>
        /// Tapped event handler, if the logout option is tapped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Logout_Clicked(object sender, EventArgs e)
        {
            // clear cache
            webview.ClearCookies();

            // set autologin false
            Settings.Current.Autologin = false;

            // show loginPage
            App.Current.MainPage = new LoginPage();

            // push changed, therfore unregister push
            DependencyService.Get<PushHelperBase>().UnregisterPush();
        }
    }
}
