// Stand-in for java.util.Locale: the device's locale is this machine's culture (its language and region;
// no country when the culture names none, as Android gives ""); setDefault changes it, as in Java.
using System.Globalization;

namespace java.util
{
    public class Locale
    {
        static Locale chosen;
        readonly string language, country;

        public Locale(string language, string country)
        {
            this.language = (language ?? "").ToLowerInvariant();
            this.country = (country ?? "").ToUpperInvariant();
        }

        public static Locale getDefault()
        {
            if (chosen != null) return chosen;
            var culture = CultureInfo.CurrentCulture;
            if (culture.Name.Length == 0) return new Locale("", "");
            string country = "";
            if (!culture.IsNeutralCulture)
            {
                try { country = new RegionInfo(culture.Name).TwoLetterISORegionName; } catch (System.ArgumentException) { }
            }
            return new Locale(culture.TwoLetterISOLanguageName, country);
        }
        public static void setDefault(Locale locale) { chosen = locale; }

        public string getCountry() { return country; }
        public override string ToString() { return country.Length == 0 ? language : language + "_" + country; }
    }
}
