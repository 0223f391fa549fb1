/// <summary>
/// const strings are copied into calling code at compile time, so after changing a value, rebuild
/// the callers.
/// </summary>
public static class LocalizationLanguagesConstants
{
    //Unassigned. If the game reads this text, something has gone wrong
    public const string UNASSIGNED_LANGUAGE = "UNASSIGNED LANGUAGE!";

    //List of languages. Subject to change
    public const string ENGLISH = "English";
    public const string FRENCH = "French";
    public const string GERMAN = "German";
    public const string SPANISH = "Spanish";
    public const string RUSSIAN = "Russian";
    /// <summary>
    /// The script name in parentheses keeps the two Chinese variants distinct.
    /// </summary>
    public const string CHINESE = "Chinese (Simplified)";
    public const string CHINESE_TRADITIONAL = "Chinese (Traditional)";
    public const string JAPANESE = "Japanese";
    public const string SLOVAK = "Slovak";
}
