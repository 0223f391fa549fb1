/*
 * Parses a string into enum type T only when it exactly names a defined member, using T's
 * TypeConverter. Otherwise it returns false and leaves the default value.
 */
using System;
using System.ComponentModel;

public static class EnumExtensions
{
	public static bool TryParse<T>(this Enum theEnum, string valueToParse, out T returnValue)
	{
		returnValue = default(T);
		if (Enum.IsDefined(typeof(T), valueToParse))
		{
			TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
			returnValue = (T)converter.ConvertFromString(valueToParse);
			return true;
		}
		return false;
	}
}
