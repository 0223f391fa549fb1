/*
 * Reads typed values out of string-keyed object dictionaries, such as parsed JSON, and falls back
 * to a caller-supplied default, logging a Unity warning when a_DoDebug is set. The extension
 * methods only guard against a null dictionary and forward to the matching FromDict method.
 * GetValueFromDict is the core: it returns a stored value of exactly type T, or, for int, long,
 * float and double, parses the value's string form. The long and double readers chain several
 * GetValueFromDict calls with sentinel defaults so that a key holding any of those four numeric
 * types can be read.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DictHelper
{
	/// <summary>
	/// A null dictionary returns a_DefaultValue without any warning; otherwise the read goes
	/// through the long reader and is narrowed to int.
	/// </summary>
	public static int GetIntValue(this Dictionary<string, object> a_Dict, string a_Key, int a_DefaultValue, bool a_DoDebug = true)
	{
		if (a_Dict != null)
		{
			return GetIntValueFromDict(a_Dict, a_Key, a_DefaultValue, a_DoDebug);
		}

		return a_DefaultValue;
	}

	public static long GetLongValue(this Dictionary<string, object> a_Dict, string a_Key, long a_DefaultValue, bool a_DoDebug = true)
	{
		if (a_Dict != null)
		{
			return GetLongValueFromDict(a_Dict, a_Key, a_DefaultValue, a_DoDebug);
		}

		return a_DefaultValue;
	}

	public static float GetFloatValue(this Dictionary<string, object> a_Dict, string a_Key, float a_DefaultValue, bool a_DoDebug = true)
	{
		if (a_Dict != null)
		{
			return GetFloatValueFromDict(a_Dict, a_Key, a_DefaultValue, a_DoDebug);
		}

		return a_DefaultValue;
	}

	public static T GetValue<T>(this Dictionary<string, object> a_Dict, string a_Key, T a_DefaultValue, bool a_DoDebug = true)
	{
		if (a_Dict != null)
		{
			return GetValueFromDict<T>(a_Dict, a_Key, a_DefaultValue, a_DoDebug);
		}

		return a_DefaultValue;
	}

	public static string[] GetStringArrayValue(this Dictionary<string, object> a_Dict, string a_Key, string[] a_DefaultValue, bool a_DoDebug = true)
	{
		if (a_Dict != null)
		{
			return GetStringArrayFromJsonDict(a_Dict, a_Key, a_DefaultValue, a_DoDebug);
		}

		return a_DefaultValue;
	}

	public static Dictionary<string, object>[] GetDictArrayValue(this Dictionary<string, object> a_Dict, string a_Key, Dictionary<string, object>[] a_DefaultValue, bool a_DoDebug = true)
	{
		if (a_Dict != null)
		{
			return GetDictArrayFromJsonDict(a_Dict, a_Key, a_DefaultValue, a_DoDebug);
		}

		return a_DefaultValue;
	}

	public static int GetIntValueFromDict(Dictionary<string, object> a_Dict, string a_Key, int a_DefaultValue, bool a_DoDebug = true)
	{
		// The cast keeps only the low 32 bits in the default unchecked context, so a stored
		// 4294967297 comes back as 1.
		return (int)GetLongValueFromDict(a_Dict, a_Key, a_DefaultValue, a_DoDebug);
	}

	/// <summary>
	/// Tries long, then double, float and int, each with a sentinel default and logging off, so a
	/// sentinel result means that read failed. Integral values stored as int or as strings usually
	/// succeed at the first step through long.TryParse. A stored double 3.7 fails that parse, is
	/// returned by the double step, and the cast truncates it to 3. A stored long.MinValue matches
	/// the sentinel and moves on to the later reads.
	/// </summary>
	public static long GetLongValueFromDict(Dictionary<string, object> a_Dict, string a_Key, long a_DefaultValue, bool a_DoDebug = true)
	{
		long longValue = GetValueFromDict<long>(a_Dict, a_Key, long.MinValue, false);
		if (longValue == long.MinValue)
		{
			double doubleValue = GetValueFromDict<double>(a_Dict, a_Key, double.NaN, false);
			if (double.IsNaN(doubleValue))
			{
				float floatValue = GetValueFromDict<float>(a_Dict, a_Key, float.NaN, false);
				if (float.IsNaN(floatValue))
				{
					int intValue = GetValueFromDict<int>(a_Dict, a_Key, int.MinValue, false);
					if (intValue == int.MinValue)
					{
						// Only this final failure logs, because each inner read passes false.
						if (a_DoDebug)
						{
							Debug.LogWarning("Dictionary does not have key [" + a_Key + "], returning default long value of [" + a_DefaultValue + "]...");
						}
						return a_DefaultValue;
					}
					else
					{
						return intValue;
					}
				}
				else
				{
					return (long)floatValue;
				}
			}
			else
			{
				return (long)doubleValue;
			}
		}
		return longValue;
	}

	/// <summary>
	/// Reads through the double reader and narrows the result to float.
	/// </summary>
	public static float GetFloatValueFromDict(Dictionary<string, object> a_Dict, string a_Key, float a_DefaultValue, bool a_DoDebug = true)
	{
		return (float)GetDoubleValueFromDict(a_Dict, a_Key, a_DefaultValue, a_DoDebug);
	}

	/// <summary>
	/// Order is double, float, long, int. The first step already parses the string form of most
	/// numeric values, so a stored int 5 or a string "2.5" returns 5.0 or 2.5 there.
	/// </summary>
	public static double GetDoubleValueFromDict(Dictionary<string, object> a_Dict, string a_Key, double a_DefaultValue, bool a_DoDebug = true)
	{
		double doubleValue = GetValueFromDict<double>(a_Dict, a_Key, double.NaN, false);
		if (double.IsNaN(doubleValue))
		{
			float floatValue = GetValueFromDict<float>(a_Dict, a_Key, float.NaN, false);
			if (float.IsNaN(floatValue))
			{
				long longValue = GetValueFromDict<long>(a_Dict, a_Key, long.MinValue, false);
				if (longValue == long.MinValue)
				{
					int intValue = GetValueFromDict<int>(a_Dict, a_Key, int.MinValue, false);
					if (intValue == int.MinValue)
					{
						if (a_DoDebug)
						{
							Debug.LogWarning("Dictionary does not have key [" + a_Key + "], returning default float value of [" + a_DefaultValue + "]...");
						}
						return a_DefaultValue;
					}
					else
					{
						return intValue;
					}
				}
				else
				{
					return longValue;
				}
			}
			else
			{
				return floatValue;
			}
		}
		return doubleValue;
	}

	/// <summary>
	/// A null dictionary returns the default, with a warning when a_DoDebug is set.
	/// </summary>
	public static T GetValueFromDict<T>(Dictionary<string, object> a_Dict, string a_Key, T a_DefaultValue, bool a_DoDebug = true)
	{
		if (a_Dict == null)
		{
			if (a_DoDebug)
			{
				Debug.LogWarning("Dictionary is NULL - cant get key [" + a_Key + "], returning default value.");
			}
			return a_DefaultValue;
		}
		else
		{
			if (a_Dict.ContainsKey(a_Key))
			{
				var val = a_Dict[a_Key];
				// The is test fails for a stored null, so that case ends up in the warning below.
				if (val is T)
				{
					return (T)val;
				}
				else if (val != null)
				{
					// Parsing is tried only when T is one of these four numeric types. Any other
					// mismatched T returns the default.
					int intResult;
					if ((typeof(T) == typeof(int)) && int.TryParse(val.ToString(), out intResult))
					{
						return (T)(object)intResult;
					}
					else
					{
						long longResult;
						if ((typeof(T) == typeof(long)) && long.TryParse(val.ToString(), out longResult))
						{
							return (T)(object)longResult;
						}
						else
						{
							float floatResult;
							if ((typeof(T) == typeof(float)) && float.TryParse(val.ToString(), out floatResult))
							{
								return (T)(object)floatResult;
							}
							else
							{
								double doubleResult;
								if ((typeof(T) == typeof(double)) && double.TryParse(val.ToString(), out doubleResult))
								{
									return (T)(object)doubleResult;
								}
							}
						}
					}
				}
			}

			// The warning tells a key that is present but holds the wrong type apart from a
			// missing key. It prints NULL as the expected type when the default itself is null.
			if (a_DoDebug)
			{
				if (a_Dict.ContainsKey(a_Key))
				{
					var val = a_Dict[a_Key];
					Debug.LogWarning("Dictionary DOES have the key [" + a_Key + "], but it is not of type [" + (a_DefaultValue == null ? "NULL" : a_DefaultValue.GetType().ToString()) +
						"] - it is actually of type [" + (val != null ? val.GetType().ToString() : "NULL") + "] with value [" + val + "]. Returning default value of [" + a_DefaultValue + "]...");
				}
				else
				{
					Debug.LogWarning("Dictionary does not have key [" + a_Key + "], returning default value of [" + a_DefaultValue + "]...");
				}
			}
			return a_DefaultValue;
		}
	}

	/// <summary>
	/// a_JSONDict must not be null, because this method calls ContainsKey on it directly.
	/// </summary>
	public static string[] GetStringArrayFromJsonDict(Dictionary<string, object> a_JSONDict, string a_Key, string[] a_DefaultValue, bool a_DoDebug = true)
	{
		if (a_JSONDict.ContainsKey(a_Key))
		{
			var obj = a_JSONDict[a_Key];
			if (obj is string[])
			{
				return (string[])obj;
			}
			else if (obj is List<object>)
			{
				// Each element becomes its ToString form. Null elements stay null at the same
				// index, so the array length matches the list.
				List<object> objList = obj as List<object>;
				string[] stringList = new string[objList.Count];
				for (int i = 0; i < objList.Count; i++)
				{
					if (objList[i] != null)
					{
						stringList[i] = objList[i].ToString();
					}
				}
				return stringList;
			}
			else
			{
				if (a_DoDebug)
				{
					Debug.LogWarning("OBJ is unknown type - [" + (obj != null ? obj.GetType().ToString() : "NULL") + "]. Cant get string array from it.");
				}
				return a_DefaultValue;
			}
		}
		else
		{
			if (a_DoDebug)
			{
				Debug.LogWarning("JSON Dict doesnt have key [" + a_Key + "]. Cant get string array from this dict.");
			}
			return a_DefaultValue;
		}
	}

	/// <summary>
	/// The same precondition applies here: the dictionary must not be null.
	/// </summary>
	public static Dictionary<string, object>[] GetDictArrayFromJsonDict(Dictionary<string, object> a_JSONDict, string a_Key, Dictionary<string, object>[] a_DefaultValue, bool a_DoDebug = true)
	{
		if (a_JSONDict.ContainsKey(a_Key))
		{
			var obj = a_JSONDict[a_Key];
			if (obj is Dictionary<string, object>[])
			{
				return (Dictionary<string, object>[])obj;
			}
			else if (obj is List<object>)
			{
				var objList = obj as List<object>;
				Dictionary<string, object>[] dictArr = new Dictionary<string, object>[objList.Count];
				for (int i = 0; i < objList.Count; i++)
				{
					// Elements that are not dictionaries are left null, which keeps indexes
					// aligned with the source list.
					if (objList[i] != null && objList[i] is Dictionary<string, object>)
					{
						dictArr[i] = objList[i] as Dictionary<string, object>;
					}
				}
				return dictArr;
			}
			else
			{
				if (a_DoDebug)
				{
					Debug.LogWarning("OBJ is unknown type - [" + (obj != null ? obj.GetType().ToString() : "NULL") + "]. Cant get dict array from it.");
				}
				return a_DefaultValue;
			}
		}
		else
		{
			if (a_DoDebug)
			{
				Debug.LogWarning("JSON Dict doesnt have key [" + a_Key + "]. Cant get dict array from this dict.");
			}
			return a_DefaultValue;
		}
	}

	/// <summary>
	/// Copies the pairs into a new array in the dictionary's enumeration order.
	/// </summary>
	public static KeyValuePair<T_Key, T_Value>[] ToArray<T_Key, T_Value>(this Dictionary<T_Key, T_Value> a_Dict)
	{
		return new List<KeyValuePair<T_Key, T_Value>>(a_Dict).ToArray();
	}

	/// <summary>
	/// Keeps only elements that are non-null and of type T, so the result can be shorter than the
	/// input. A null input gives an empty list.
	/// </summary>
	public static List<T> ConvertListOfObjectsToType<T>(List<object> a_ListOfObjects)
	{
		List<T> returnList = new List<T>();
		if (a_ListOfObjects != null)
		{
			for (int i = 0; i < a_ListOfObjects.Count; i++)
			{
				if (a_ListOfObjects[i] != null && a_ListOfObjects[i] is T)
				{
					returnList.Add((T)a_ListOfObjects[i]);
				}
			}
		}
		return returnList;
	}
}
