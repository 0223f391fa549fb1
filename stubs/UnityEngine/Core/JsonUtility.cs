// Stand-in for UnityEngine.JsonUtility: JSON over the fields Unity serializes (public or [SerializeField], not [NonSerialized]).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var sb = new StringBuilder();
			WriteObject(sb, obj, prettyPrint, 0, 0);
			return sb.ToString();
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			var obj = New(type);
			using (var doc = Parse(json)) obj = ReadInto(doc.RootElement, obj, type, 0);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
			using (var doc = Parse(json)) ReadInto(doc.RootElement, objectToOverwrite, objectToOverwrite.GetType(), 0);
		}

		/// <summary>Unity reports text that isn't JSON as an ArgumentException.</summary>
		static JsonDocument Parse(string json)
		{
			try { return JsonDocument.Parse(json); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}

		// ---- fields ----
		/// <summary>The fields Unity serializes on a type, base classes first (stand-in helper, also used by Instantiate).</summary>
		public static List<FieldInfo> StandInSerializedFields(Type type)
		{
			var chain = new List<Type>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) chain.Insert(0, t);
			var r = new List<FieldInfo>();
			foreach (var t in chain)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.IsDefined(typeof(SerializeReference), false)) continue;
					if (!IsSerializableType(f.FieldType)) continue;
					r.Add(f);
				}
			return r;
		}

		public static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { var e = t.GetGenericArguments()[0]; return !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e); }
			if (t.IsGenericTypeDefinition || t.IsAbstract || t.IsInterface || t == typeof(object) || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && (t.IsValueType || (!typeof(YieldInstruction).IsAssignableFrom(t) && !typeof(IEnumerator).IsAssignableFrom(t))))
				return true; // engine values (Vector3, Color, AnimationCurve, Gradient, UnityEvent, ...)
			return t.IsDefined(typeof(SerializableAttribute), false) && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>));
		}

		static object New(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			var c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return c != null ? c.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		// ---- writing ----
		static void WriteObject(StringBuilder sb, object obj, bool pretty, int indent, int depth)
		{
			var cb = obj as ISerializationCallbackReceiver;
			if (cb != null) cb.OnBeforeSerialize();
			sb.Append('{');
			bool first = true;
			foreach (var f in StandInSerializedFields(obj.GetType()))
			{
				var v = f.GetValue(obj);
				if (depth >= 10 && !IsLeaf(f.FieldType)) continue;
				if (!first) sb.Append(',');
				first = false;
				NewLine(sb, pretty, indent + 1);
				WriteString(sb, f.Name);
				sb.Append(pretty ? ": " : ":");
				WriteValue(sb, v, f.FieldType, pretty, indent + 1, depth + 1);
			}
			if (!first) NewLine(sb, pretty, indent);
			sb.Append('}');
		}

		static bool IsLeaf(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string); }

		static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int indent, int depth)
		{
			if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
			if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
			if (t.IsEnum) { sb.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)); return; }
			if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (t == typeof(char)) { sb.Append(((int)(char)v).ToString(CultureInfo.InvariantCulture)); return; }
			if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
			if (typeof(Object).IsAssignableFrom(t)) { var o = v as Object; sb.Append("{\"instanceID\":").Append(o ? o.GetInstanceID() : 0).Append('}'); return; }
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				sb.Append('[');
				bool first = true;
				if (v != null)
					foreach (var e in (IEnumerable)v)
					{
						if (!first) sb.Append(',');
						first = false;
						NewLine(sb, pretty, indent + 1);
						WriteValue(sb, e, et, pretty, indent + 1, depth);
					}
				if (!first) NewLine(sb, pretty, indent);
				sb.Append(']');
				return;
			}
			WriteObject(sb, v ?? New(t), pretty, indent, depth);
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (var ch in s)
			{
				switch (ch)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (ch < 0x20) sb.Append("\\u").Append(((int)ch).ToString("x4")); else sb.Append(ch);
						break;
				}
			}
			sb.Append('"');
		}

		static void NewLine(StringBuilder sb, bool pretty, int indent)
		{
			if (!pretty) return;
			sb.Append('\n').Append(' ', indent * 4);
		}

		// ---- reading ----
		static object ReadInto(JsonElement e, object obj, Type type, int depth)
		{
			// A JSON value that is not an object, even at the top level of FromJson or
			// FromJsonOverwrite, leaves obj as it was here; Unity throws an ArgumentException
			// saying the JSON must represent an object type.
			if (e.ValueKind != JsonValueKind.Object) return obj;
			foreach (var f in StandInSerializedFields(type))
			{
				JsonElement v;
				if (!e.TryGetProperty(f.Name, out v)) continue;
				f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj), depth + 1));
			}
			var cb = obj as ISerializationCallbackReceiver;
			if (cb != null) cb.OnAfterDeserialize();
			return obj;
		}

		static object ReadValue(JsonElement v, Type t, object current, int depth)
		{
			try
			{
				if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? null : v.GetRawText();
				if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
				if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
				if (t == typeof(char)) return (char)v.GetInt32();
				if (t.IsPrimitive) return v.ValueKind == JsonValueKind.Number ? Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture) : current;
				if (typeof(Object).IsAssignableFrom(t)) return current;
				if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
				{
					if (v.ValueKind != JsonValueKind.Array) return current;
					var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
					var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
					foreach (var item in v.EnumerateArray()) list.Add(ReadValue(item, et, et.IsValueType ? Activator.CreateInstance(et) : null, depth));
					if (!t.IsArray) return list;
					var arr = Array.CreateInstance(et, list.Count);
					list.CopyTo(arr, 0);
					return arr;
				}
				if (v.ValueKind != JsonValueKind.Object || depth > 10) return current;
				return ReadInto(v, current ?? New(t), t, depth);
			}
			catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is OverflowException || ex is ArgumentException)
			{
				return current;
			}
		}
	}
}
