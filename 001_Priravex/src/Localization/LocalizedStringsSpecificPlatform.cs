/*
 * Looks up a localized string by resource key through the ResourceManager and Culture of
 * LocalizedStrings. A missing key yields null.
 */
namespace Priravex.Localization
{
    public class LocalizedStringsSpecificPlatform
    {
        public static string GetString(string text)
        {
            return Priravex.Localization.LocalizedStrings.ResourceManager.GetString(text,Priravex.Localization.LocalizedStrings.Culture);
        }
    }
}
