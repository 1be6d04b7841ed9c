using System.Globalization;
using System.Resources;
using LanreLio.QuaraFen.Localization;
using Xamarin.Forms;

namespace LanreLio.QuaraFen.Common
{
	/// <summary>
	/// Texts from Resources/AppResources*.resx in the saved language (German when none is saved).
	/// </summary>
	public class TranslationService
	{
		#region Fields

		readonly ResourceManager _resourceManager = new ResourceManager("LanreLio.QuaraFen.Resources.AppResources", typeof(TranslationService).Assembly);

		#endregion

		#region Public Methods

		public static TranslationService Current { get; } = new TranslationService();

		public string GetLocalizedString(string key)
		{
			return _resourceManager.GetString(key, new CultureInfo(Settings.Current.Language ?? Constants.Language));
		}

		/// <summary>
		/// Saves the language and sets it as the app's culture.
		/// </summary>
		public void UpdateLanguage(string language)
		{
			Settings.Current.Language = language;
			DependencyService.Get<ILocalize>().SetLocale(new CultureInfo(language));
		}

		#endregion
	}
}
