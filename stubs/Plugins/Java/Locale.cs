// Stand-in for the Android platform's java.util.Locale, reached through AndroidJavaClass("java/util/Locale"):
// the device's default locale is this machine's culture.
using System.Globalization;

namespace java.util
{
    public sealed class Locale
    {
        public static readonly Locale US = new Locale(CultureInfo.GetCultureInfo("en-US"));

        private readonly CultureInfo culture;

        private Locale(CultureInfo culture)
        {
            this.culture = culture;
        }

        public static Locale getDefault()
        {
            return new Locale(CultureInfo.CurrentUICulture);
        }

        // The language's name (without its script or country) in the given locale; this machine knows the
        // English names and each language's own.
        public string getDisplayLanguage(Locale inLocale)
        {
            CultureInfo language = culture;
            while (language.Parent.Name.Length > 0)
            {
                language = language.Parent;
            }
            return inLocale.culture.TwoLetterISOLanguageName == "en" ? language.EnglishName : language.NativeName;
        }
    }
}
