using System.Globalization;
using System.Threading;
using Java.Util;
using Priravex.Culture;

[assembly: Xamarin.Forms.Dependency(typeof(Priravex.Droid.Culture.Localize))]

namespace Priravex.Droid.Culture
{
  public class Localize : Priravex.Interface.ILocalize
  {
    public void SetLocale(CultureInfo ci)
    {
      Thread.CurrentThread.CurrentCulture = ci;
      Thread.CurrentThread.CurrentUICulture = ci;
    }

    public CultureInfo GetCurrentCultureInfo()
    {
      // This default is always overwritten below; English is used only through the final fallback.
      var netLanguage = "en";

      Locale androidLocale = Java.Util.Locale.Default;

      // Java locales use underscores, as in "en_US", while .NET expects "en-US", hence the
      // replacement before mapping.
      netLanguage = AndroidToDotnetLanguage(androidLocale.ToString().Replace("_", "-"));
      System.Diagnostics.Debug.WriteLine("GetCurrentCultureInfo() androidLocale = " + androidLocale + ", netLanguage = " + netLanguage);

      CultureInfo ci = null;
      try
      {
        // CultureInfo throws CultureNotFoundException for unknown names, which triggers the
        // two-step fallback below.
        ci = new CultureInfo(netLanguage);
      }
      catch (CultureNotFoundException)
      {
        // Android locale not valid .NET culture (eg. "en-ES" : English in Spain)
        // fallback to first characters, in this case "en"
        try
        {
          // The second attempt uses only the language code of the failing name, then English as
          // the last fallback.
          var fallback = ToDotnetFallbackLanguage(new PlatformCulture(netLanguage));
          System.Diagnostics.Debug.WriteLine("GetCurrentCultureInfo() OS locale not valid .NET culture. Falling back to first characters: {0}", fallback);
          ci = new CultureInfo(fallback);
        }
        catch(CultureNotFoundException)
        {
          // Android language not valid .NET culture, falling back to English
          System.Diagnostics.Debug.WriteLine("GetCurrentCultureInfo() OS language not valid .NET culture, falling back to English. iOS: {0}", new PlatformCulture(netLanguage).ToString());
          ci = new CultureInfo("en");
        }
      }
      return ci;
    }

    /// <summary>
    /// Maps Android codes that .NET lacks or spells differently; anything else passes through
    /// unchanged.
    /// </summary>
    string AndroidToDotnetLanguage(string androidLanguage)
    {
      var netLanguage = androidLanguage;
      //certain languages need to be converted to CultureInfo equivalent
      switch (androidLanguage)
      {
        case "ms-BN":   // "Malaysian (Brunei)" not supported .NET culture
        case "ms-MY":   // "Malaysian (Malaysia)" not supported .NET culture
        case "ms-SG":   // "Malaysian (Singapore)" not supported .NET culture
          netLanguage = "ms"; // closest supported
          break;
        case "in-ID":  // "Indonesian (Indonesia)" has different code in  .NET 
          netLanguage = "id-ID"; // correct code for .NET
          break;
        case "gsw-CH":  // "Schwiizertüütsch (Swiss German)" not supported .NET culture
          netLanguage = "de-CH"; // closest supported
          break;

      }
      return netLanguage;
    }

    /// <summary>
    /// Swiss German has no language-only .NET culture, so it maps to German (Switzerland); other
    /// codes are returned as they are.
    /// </summary>
    string ToDotnetFallbackLanguage(PlatformCulture platformCulture)
    {
      var netLanguage = platformCulture.LanguageCode; // use the first part of the identifier (two chars, usually);
      switch (platformCulture.LanguageCode)
      {
        case "gsw":
          netLanguage = "de-CH"; // equivalent to German (Switzerland) for this app
          break;
      }
      return netLanguage;
    }
  }
}
