/*
 * Switches the app's language by setting a culture on the calling thread and as the default for
 * other threads; App calls ChangeLocale("hi") or SetLocale at start, and TranslateExtension turns
 * App.CultureCode into a culture for its resource lookup.
 */
using System.Globalization;
using System.Threading;
using Xamarin.Forms;

[assembly: Dependency(typeof(UnionBudget.Localize))]
namespace UnionBudget
{
    /// <summary>
    /// Switches the culture of the app's threads; English is the neutral culture.
    /// </summary>
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            return CultureInfo.CurrentUICulture;
        }

        public CultureInfo GetCurrentCultureInfo(string sLanguageCode)
        {
            // An empty code maps to the invariant culture, which resource lookups answer from the
            // neutral resources.
            return string.IsNullOrEmpty(sLanguageCode) ? CultureInfo.InvariantCulture : new CultureInfo(sLanguageCode);
        }

        public void SetLocale()
        {
            SetCulture(new CultureInfo("en"));
        }

        public void ChangeLocale(string sLanguageCode)
        {
            SetCulture(GetCurrentCultureInfo(sLanguageCode));
        }

        private static void SetCulture(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}
