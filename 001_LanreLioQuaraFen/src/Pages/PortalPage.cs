using LanreLio.QuaraFen.Common;
using LanreLio.QuaraFen.Controls;
using LanreLio.QuaraFen.Views;
using Xamarin.Forms;

namespace LanreLio.QuaraFen.Pages
{
    /// <summary>
    /// PortalPage shows the portal in a web view, beside the settings
    /// </summary>
    public class PortalPage : TabbedPage
    {
        /// <summary>
        /// Defines the PortalPage with a tab for the portal and one for the settings
        /// </summary>
        public PortalPage()
        {
            Children.Add(new ContentPage
            {
                Title = TranslationService.Current.GetLocalizedString("PortalTitle"),
                Content = new CustomWebView { Source = Constants.GetUrl(Area.Portal) }
            });
            Children.Add(new ContentPage
            {
                Title = TranslationService.Current.GetLocalizedString("SettingsTitle"),
                Content = new PushSettingsView()
            });
        }
    }
}
