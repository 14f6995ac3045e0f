/// <summary>
/// Looks up a key's translated text through Smart Localization's LanguageManager.
/// </summary>
public static class StringExtensions
{
    public static string Localize(this string key)
    {
        return SmartLocalization.LanguageManager.Instance.GetTextValue(key);
    }
}
