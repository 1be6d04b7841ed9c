/*
 * Platform hook to set and read the app's current culture.
 */
using System.Globalization;

namespace LanreLio.QuaraFen.Localization
{
	public interface ILocalize
	{
		void SetLocale(CultureInfo ci);

		CultureInfo GetCurrentCultureInfo();
	}
}
