// Stand-in only (no Unity equivalent): the host that drives the Unity stand-in — start-up, the frame loop, the user's keys and IMGUI clicks, quit, and test reset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static partial class UnityHost
	{
		public sealed partial class LogEntry
		{
			public LogType Type;
			public string Message;
			public override string ToString() { return "[" + Type + "] " + Message; }
		}

		static readonly List<string> s_BuildScenes = new List<string>();
		static string s_PersistentDataPath;
		static bool s_QuitRequested, s_HasQuit, s_InFrame;

		/// <summary>Scene names by build index (what the build settings would list).</summary>
		public static List<string> BuildScenes { get { return s_BuildScenes; } }
		/// <summary>What Application.platform reports; LinuxPlayer by default.</summary>
		public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;
		/// <summary>What Application.isEditor reports; false by default.</summary>
		public static bool IsEditor { get; set; }
		/// <summary>Application.persistentDataPath: env var UNITY_PERSISTENT_DATA_PATH, else ~/.local/share/Program; made on first use.</summary>
		public static string PersistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					var env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
					s_PersistentDataPath = !string.IsNullOrEmpty(env) ? env
						: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Program");
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; PlayerPrefs.StandInReload(); }
		}
		/// <summary>The folder holding Game.csproj (for Resources.Load); found from AppContext.BaseDirectory when not set.</summary>
		public static string RepoRoot { get; set; }
		/// <summary>Assets Resources.Load finds by path (without extension), as the project's Resources folders would hold them;
		/// the host registers them (ScriptableObject configs, prefabs it builds). Checked before the text files.</summary>
		public static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
		/// <summary>Called when a scene is loaded, before sceneLoaded, to create the objects its scene file would hold.
		/// As in a scene load, Awake/OnEnable run only after it returns (for every object it made), so the serialized fields
		/// it sets are in place for Awake. New objects go into that scene.</summary>
		public static Action<Scene> PopulateScene { get; set; }
		/// <summary>Every Debug.Log* line since the start (or Reset).</summary>
		public static readonly List<LogEntry> Logs = new List<LogEntry>();
		/// <summary>Every exception a message, coroutine or callback threw (also logged as LogType.Exception), since the start (or Reset).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// <summary>Print log lines to the console (default true).</summary>
		public static bool EchoToConsole { get; set; } = true;
		/// <summary>True once Application.Quit was called (the host quits at the end of that frame).</summary>
		public static bool QuitRequested { get { return s_QuitRequested; } }

		/// <summary>Runs the [RuntimeInitializeOnLoadMethod] methods of the given assemblies (and of the stand-ins) around loading build scene 0 (or "Boot").
		/// Objects made before Start stay in that first scene.</summary>
		public static void Start(params Assembly[] assemblies)
		{
			if (assemblies == null || assemblies.Length == 0) assemblies = new[] { Assembly.GetCallingAssembly() };
			var methods = new List<KeyValuePair<RuntimeInitializeLoadType, MethodInfo>>();
			foreach (var asm in new[] { typeof(UnityHost).Assembly }.Concat(assemblies).Distinct())
			{
				Type[] types;
				try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var t in types)
					foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
						if (a != null && m.GetParameters().Length == 0 && !m.ContainsGenericParameters) methods.Add(new KeyValuePair<RuntimeInitializeLoadType, MethodInfo>(a.loadType, m));
					}
			}
			Action<RuntimeInitializeLoadType> run = lt =>
			{
				foreach (var p in methods) if (p.Key == lt) Messages.Call(null, p.Value);
			};
			run(RuntimeInitializeLoadType.SubsystemRegistration);
			run(RuntimeInitializeLoadType.AfterAssembliesLoaded);
			run(RuntimeInitializeLoadType.BeforeSplashScreen);
			run(RuntimeInitializeLoadType.BeforeSceneLoad);
			var existing = SceneManager.StandInActiveSceneData(false);
			if (existing != null)
			{
				SceneManager.StandInPopulate(existing);
				SceneManager.StandInRaiseLoaded(existing.Scene, LoadSceneMode.Single);
			}
			else SceneManager.StandInLoadNow(BuildScenes.Count > 0 ? BuildScenes[0] : "Boot", LoadSceneMode.Single);
			run(RuntimeInitializeLoadType.AfterSceneLoad);
		}

		/// <summary>A prefab asset, as the project's prefab files would hold: a GameObject in no scene, whose components never wake
		/// (no Awake/OnEnable/Update) and that FindObjectOfType/GameObject.Find don't see. Instantiate it to get a live copy.
		/// Children: make them with new GameObject(name), SetParent(prefab.transform) first, then AddComponent (they stay asleep).</summary>
		public static GameObject CreatePrefab(string name, params Type[] components)
		{
			var go = new GameObject(name);
			var t = go.transform;
			if (go.StandInScene != null) go.StandInScene.Roots.Remove(t);
			go.StandInScene = SceneManager.StandInPrefabs;
			SceneManager.StandInPrefabs.Roots.Add(t);
			if (components != null)
				foreach (var c in components) if (c != null) go.AddComponent(c);
			return go;
		}

		/// <summary>Runs build (making objects, adding components, setting their fields) with Awake/OnEnable held back, then wakes
		/// the objects it made, as a scene load would. For tests and the program's start.</summary>
		public static void Build(Action build) { Engine.BuildThenWake(build); }

		/// <summary>One frame: scene loads, Start, FixedUpdate steps, Update, Invoke, coroutines, LateUpdate, OnGUI, end of frame, Destroy.</summary>
		public static void Step()
		{
			if (s_HasQuit || s_InFrame) return;
			s_InFrame = true;
			try { PlayerLoop.RunFrame(); }
			finally { s_InFrame = false; }
			if (s_QuitRequested) Quit();
		}

		/// <summary>A key pressed on the keyboard: Input.GetKey/GetKeyDown answer it in the next frame, as a keyboard's press.</summary>
		public static void PressKey(KeyCode key) { Input.StandInPress(key); }

		/// <summary>A click on the IMGUI button with this label: GUILayout.Button answers it in the next frame's GUI pass.</summary>
		public static void ClickGUIButton(string label) { GUILayout.StandInClick(label); }

		public static void RunFrames(int n) { for (int i = 0; i < n && !s_HasQuit; i++) Step(); }

		/// <summary>Steps until the condition holds (checked before each frame); true if it was met within maxFrames.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				if (s_HasQuit) return false;
				Step();
			}
			return condition();
		}

		/// <summary>OnApplicationQuit to every component, Application.quitting, PlayerPrefs saved, then every object destroyed; the loop stops.</summary>
		public static void Quit()
		{
			if (s_HasQuit) return;
			if (!Application.StandInWantsToQuit()) { s_QuitRequested = false; return; }
			foreach (var c in Engine.LoopComponents.ToArray())
				if (!c.StandInDestroyed) Messages.Call(c, StandIn.TypeInfo.Get(c.GetType()).OnApplicationQuit);
			Application.StandInRaiseQuitting();
			PlayerPrefs.Save();
			foreach (var s in SceneManager.StandInAllSceneData().ToArray())
				foreach (var r in s.Roots.ToArray()) Engine.DestroyNow(r.gameObject);
			s_HasQuit = true;
		}

		/// <summary>Tests: destroys every object, clears scenes, coroutines, invokes, events, logs and Time. Keeps the settings
		/// (BuildScenes, Platform, IsEditor, PersistentDataPath, RepoRoot, PopulateScene, EchoToConsole); registered Resources are cleared;
		/// PlayerPrefs are re-read from their file.</summary>
		public static void Reset()
		{
			SceneManager.StandInReset();
			foreach (var a in Engine.Assets.ToArray()) a.StandInMarkDestroyed();
			Engine.ResetObjects();
			Coroutines.Reset();
			Invokes.Reset();
			Application.StandInReset();
			PlayerLoop.StandInReset();
			Time.StandInReset();
			PlayerPrefs.StandInReload();
			Logs.Clear();
			Exceptions.Clear();
			Resources.Clear();
			s_QuitRequested = s_HasQuit = s_InFrame = false;
		}

		// ---- stand-in internals ----
		public static void StandInRequestQuit() { s_QuitRequested = true; if (!s_InFrame) Quit(); }

		public static void StandInPopulate(Scene scene) { var p = PopulateScene; if (p != null) p(scene); }

		public static void StandInLog(LogType type, string message, string stackTrace)
		{
			lock (Logs) Logs.Add(new LogEntry { Type = type, Message = message });
			if (EchoToConsole)
			{
				var line = type == LogType.Log ? message : type + ": " + message;
				if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace)) line += Environment.NewLine + stackTrace;
				Console.WriteLine(line);
			}
			Application.StandInRaiseLog(message, stackTrace, type);
		}
	}
}
