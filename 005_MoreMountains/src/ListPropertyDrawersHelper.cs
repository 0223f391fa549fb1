using System.Linq;
using System.Reflection;

/// <summary>
/// Value lists named by [FilteredStringInList] attributes.
/// </summary>
public static class ListPropertyDrawersHelper
{
    /// <summary>
    /// Every localization key of LocalizationStringsConstants.
    /// </summary>
    public static string[] LocalizationStringsConstanst()
    {
        return typeof(LocalizationStringsConstants)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(field => field.IsLiteral && field.FieldType == typeof(string))
            .Select(field => (string)field.GetValue(null))
            .ToArray();
    }
}
