/*
 * Platform contract for getting culture info, optionally for a language code, and for setting or
 * changing the locale.
 */
using System.Globalization;

namespace UnionBudget
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        CultureInfo GetCurrentCultureInfo(string sLanguageCode);
        void SetLocale();
        void ChangeLocale(string sLanguageCode);
    }
}
