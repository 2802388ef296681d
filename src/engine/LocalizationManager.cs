/// <summary>
/// The game's texts in the current language (NGUI's Localization table).
/// </summary>
public static class LocalizationManager
{
    public static string GetTranslate(string key)
    {
        return Localization.Get(key);
    }
}
