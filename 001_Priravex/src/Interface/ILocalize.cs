/*
 * Contract for reading the current culture and for setting the app locale.
 */
using System.Globalization;

namespace Priravex.Interface
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
