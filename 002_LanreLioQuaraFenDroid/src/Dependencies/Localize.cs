using System;
using System.Threading;
using System.Globalization;

using Xamarin.Forms;
using LanreLio.QuaraFen.Localization;

[assembly: Dependency(typeof(LanreLio.QuaraFen.Droid.Dependencies.Localize))]
namespace LanreLio.QuaraFen.Droid.Dependencies
{
    class Localize : ILocalize
    {
        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        /// <summary>
        /// Java gives "en_US"; underscores become hyphens so .NET sees "en-US". Any culture .NET
        /// doesn't know falls back to "en".
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {

            var netLanguage = "en";
            var androidlanguage = Java.Util.Locale.Default.ToString();
            netLanguage = AndroidToDotnetLanguage(androidlanguage.Replace("_", "-"));
            CultureInfo ci = null;

            try
            {
                ci = new CultureInfo(netLanguage);
            }
            catch (CultureNotFoundException)
            {
                ci = new CultureInfo("en");
            }

            return ci;
        }

        /// <summary>
        /// Maps Android locale names that .NET lacks or spells differently; all other values pass
        /// through unchanged.
        /// </summary>
        private string AndroidToDotnetLanguage(string androidLanguage)
        {
            var netLanguage = androidLanguage;
            //certain languages need customization
            switch (androidLanguage)
            {
                case "ms-BN":   // "Malaysian (Brunei)" not supported .NET culture
                case "ms-MY":   // "Malaysian (Malaysia)" not supported .NET culture
                case "ms-SG":   // "Malaysian (Singapore)" not supported .NET culture
                    netLanguage = "ms"; // closest supported
                    break;
                case "in-ID":  // "Indonesian (Indonesia)" has different code in. NET
                    netLanguage = "id-ID"; // correct code for .NET
                    break;
                case "gsw-CH":  // "Schwiizertüütsch (Swiss German)" not supported .NET culture
                    netLanguage = "de-CH"; // closest supported
                    break;
            }
            return netLanguage;
        }
    }
}
