using System;
using UnityEngine;

/// <summary>
/// Inspector hint: the string field takes one of the values listed by a member of a helper type.
/// </summary>
public class FilteredStringInListAttribute : PropertyAttribute
{
    public FilteredStringInListAttribute(Type helperType, string memberName)
    {
    }
}
