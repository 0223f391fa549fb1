// Stand-in for small UnityEngine types: HideFlags, SendMessageOptions, ScriptableObject, TextAsset, ISerializationCallbackReceiver.
using System;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61,
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public partial class ScriptableObject : Object
	{
		/// <summary>
		/// Creating a ScriptableObject with new works here without complaint; Unity logs a warning
		/// that it must be made with CreateInstance.
		/// </summary>
		public ScriptableObject() { Engine.Assets.Add(this); }

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.FillSerializedDefaults(so, type, 0);
			var info = TypeInfo.Get(type);
			Messages.Call(so, info.Awake);
			Messages.Call(so, info.OnEnable);
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public partial class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		/// <summary>Stand-in only: a text asset over raw file bytes.</summary>
		public TextAsset(byte[] bytes, string name) { m_Bytes = bytes ?? new byte[0]; this.name = name; }
		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}
}
