// Stand-in for UnityEngine.Resources: assets the host registers (UnityHost.Resources; a prefab gives its component when one is asked for) and text assets in the project's Resources/ folders; nothing else exists here (null).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public partial class Resources
	{
		static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt", ".md" };
		static readonly Dictionary<string, TextAsset> s_Loaded = new Dictionary<string, TextAsset>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object registered;
			if (path != null && UnityHost.Resources.TryGetValue(path, out registered) && registered)
			{
				if (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(registered)) return registered;
				if (registered is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance)) return Engine.GetComponent((GameObject)registered, systemTypeInstance);
			}
			// Unregistered assets come only from text files, so a type that a TextAsset can't be,
			// such as Sprite or AudioClip, gives null here; Unity loads any kind of asset kept in
			// a Resources folder.
			if (systemTypeInstance == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			var file = FindFiles(path, false).FirstOrDefault();
			return file == null ? null : Asset(file);
		}
		public static T[] LoadAll<T>(string path) where T : Object { return (T[])LoadAll(path, typeof(T)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var prefix = (path ?? "").Trim('/');
			var found = UnityHost.Resources.Where(kv => kv.Value && (prefix.Length == 0 || kv.Key.StartsWith(prefix + "/")) && (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(kv.Value))).Select(kv => kv.Value).ToList();
			// When any registered asset lies under the path, text files in Resources folders are
			// left out of the result; in Unity, every matching asset in the folder is returned.
			if (found.Count > 0) return Engine.TypedArray(systemTypeInstance, found);
			if (systemTypeInstance == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return Engine.TypedArray(systemTypeInstance, new Object[0]);
			return Engine.TypedArray(systemTypeInstance, FindFiles(path, true).Select(f => (Object)Asset(f)));
		}

		/// <summary>Every live object of the type, active or not, prefab assets (UnityHost.CreatePrefab) and live ScriptableObjects.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.TypedArray(type, Engine.FindAll(type, true, true)); }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])FindObjectsOfTypeAll(typeof(T)); }

		static TextAsset Asset(string file)
		{
			TextAsset a;
			if (s_Loaded.TryGetValue(file, out a) && a) return a;
			a = new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
			s_Loaded[file] = a;
			return a;
		}

		static IEnumerable<string> FindFiles(string path, bool all)
		{
			var root = RepoRoot();
			if (root == null) yield break;
			path = (path ?? "").Replace('\\', '/').Trim('/');
			foreach (var part in Directory.GetDirectories(root, "0*"))
			{
				var src = Path.Combine(part, "src");
				if (!Directory.Exists(src)) continue;
				foreach (var res in Directory.GetDirectories(src, "Resources", SearchOption.AllDirectories))
				{
					var target = Path.Combine(res, path);
					if (all)
					{
						if (!Directory.Exists(target)) continue;
						foreach (var f in Directory.GetFiles(target, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
							if (s_TextExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())) yield return f;
					}
					else
					{
						var dir = Path.GetDirectoryName(target);
						if (!Directory.Exists(dir)) continue;
						var name = Path.GetFileName(target);
						foreach (var f in Directory.GetFiles(dir, name + ".*").OrderBy(f => f, StringComparer.Ordinal))
							if (Path.GetFileNameWithoutExtension(f) == name && s_TextExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())) yield return f;
					}
				}
			}
		}

		static string RepoRoot()
		{
			if (!string.IsNullOrEmpty(UnityHost.RepoRoot)) return UnityHost.RepoRoot;
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return UnityHost.RepoRoot = d.FullName;
			return null;
		}
	}
}
