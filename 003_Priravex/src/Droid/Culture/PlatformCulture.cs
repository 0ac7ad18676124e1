namespace Priravex.Culture
{
  /// <summary>
  /// A platform culture name such as "en-US" or "en_US", split into its language code.
  /// </summary>
  public class PlatformCulture
  {
    public PlatformCulture(string platformCultureString)
    {
      PlatformString = platformCultureString.Replace("_", "-");
      LanguageCode = PlatformString.Split('-')[0];
    }

    public string PlatformString { get; private set; }

    public string LanguageCode { get; private set; }

    public override string ToString()
    {
      return PlatformString;
    }
  }
}
