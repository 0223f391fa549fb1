/*
 * Formats any dictionary as {key=value,...}, using the string form of each key and value, for
 * logging.
 */
using System.Collections.Generic;
using System.Linq;

public static class DictionaryExtentions
{
	public static string ToDebugString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
	{
		return "{" + string.Join(",", dictionary.Select(kv => kv.Key + "=" + kv.Value).ToArray()) + "}";
	}
}
