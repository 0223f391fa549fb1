// Stand-in for UnityEngine.SceneManagement: no scene files exist, so loading a scene makes an empty scene with that name and raises the events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public partial class AsyncOperation : YieldInstruction
	{
		bool m_AllowSceneActivation = true;
		/// <summary>Stand-in only: runs when the operation completes (the scene load itself).</summary>
		public Action StandInOnComplete;
		/// <summary>Stand-in only: runs when progress reaches 0.9.</summary>
		public Action StandInOnProgress;
		public int StandInStartFrame;

		public bool isDone { get; private set; }
		public float progress { get; private set; }
		Action<AsyncOperation> m_Completed;

		/// <summary>Stand-in only: one frame of progress (0.9, then done when activation is allowed). True when done.</summary>
		public bool StandInTick()
		{
			if (isDone) return true;
			if (Time.frameCount <= StandInStartFrame) return false;
			if (progress < 0.9f) { progress = 0.9f; var p = StandInOnProgress; if (p != null) p(); }
			if (!m_AllowSceneActivation) return false;
			StandInComplete();
			return true;
		}

		public void StandInComplete()
		{
			if (isDone) return;
			var a = StandInOnComplete; StandInOnComplete = null;
			if (a != null) a();
			progress = 1f;
			isDone = true;
			var c = m_Completed; m_Completed = null;
			if (c != null) c(this);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public partial struct Scene : IEquatable<Scene>
	{
		int m_Handle;
		public Scene(int handle) { m_Handle = handle; }

		SceneData Data { get { return SceneManager.StandInData(m_Handle); } }
		public int handle { get { return m_Handle; } }
		public string name { get { var d = Data; return d == null ? null : d.Name; } set { var d = Data; if (d != null) d.Name = value; } }
		public int buildIndex { get { var d = Data; return d == null ? -1 : d.BuildIndex; } }
		public bool isLoaded { get { var d = Data; return d != null && d.IsLoaded; } }

		public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
		public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
		public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
		public override bool Equals(object other) { return other is Scene && Equals((Scene)other); }
		public override int GetHashCode() { return m_Handle; }
	}

	public static partial class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		static readonly List<SceneData> s_Loaded = new List<SceneData>();
		static SceneData s_Active, s_DontDestroy;
		static readonly SceneData s_Prefabs = new SceneData { Handle = -1, Name = "Prefabs", Path = "", IsPrefabHolder = true };
		/// <summary>Stand-in only: the holder of prefab assets made by UnityHost.CreatePrefab.</summary>
		public static SceneData StandInPrefabs { get { return s_Prefabs; } }
		static int s_NextHandle;
		static readonly Dictionary<int, SceneData> s_AllScenes = new Dictionary<int, SceneData>();
		static readonly List<KeyValuePair<string, LoadSceneMode>> s_PendingLoads = new List<KeyValuePair<string, LoadSceneMode>>();
		static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();

		public static int sceneCount { get { return s_Loaded.Count; } }

		public static Scene GetActiveScene() { var a = StandInActiveSceneData(false); return a == null ? default(Scene) : a.Scene; }
		public static bool SetActiveScene(Scene scene)
		{
			var d = StandInData(scene.handle);
			if (d == null || !d.IsLoaded || d == s_DontDestroy) return false;
			if (d == s_Active) return true;
			var prev = s_Active;
			s_Active = d;
			RaiseActiveChanged(prev, d);
			return true;
		}
		public static Scene GetSceneAt(int index) { return s_Loaded[index].Scene; }
		public static Scene GetSceneByName(string name)
		{
			foreach (var s in s_Loaded) if (s.Name == name || s.Path == name) return s.Scene;
			return default(Scene);
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { var n = NameOf(sceneBuildIndex); if (n != null) LoadScene(n, mode); }
		/// <summary>As in Unity, the load happens at the start of the next frame.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { s_PendingLoads.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode)); }

		// ---------------- stand-in only ----------------
		/// <summary>A scene's data by handle, loaded or not (an unloaded scene keeps its name, as in the sceneUnloaded callback).</summary>
		public static SceneData StandInData(int handle)
		{
			SceneData d;
			return s_AllScenes.TryGetValue(handle, out d) ? d : null;
		}

		/// <summary>The active scene; when none exists and create is true, the boot scene is made (build scene 0, or "Boot").</summary>
		public static SceneData StandInActiveSceneData(bool create)
		{
			if (s_Active == null && create)
			{
				var d = NewScene(UnityHost.BuildScenes.Count > 0 ? UnityHost.BuildScenes[0] : "Boot");
				d.IsLoaded = true;
				s_Loaded.Add(d);
				s_Active = d;
			}
			return s_Active;
		}

		static SceneData s_Populating;

		/// <summary>Where new GameObjects go: the scene being populated (UnityHost.PopulateScene), else the active scene (made if none).</summary>
		public static SceneData StandInCreationScene()
		{
			return s_Populating ?? StandInActiveSceneData(true);
		}

		/// <summary>Runs UnityHost.PopulateScene for a scene, with new objects going into that scene.</summary>
		public static void StandInPopulate(SceneData d)
		{
			var prev = s_Populating;
			s_Populating = d;
			try { Engine.BuildThenWake(() => UnityHost.StandInPopulate(d.Scene)); }
			finally { s_Populating = prev; }
		}

		/// <summary>Loaded scenes followed by the DontDestroyOnLoad scene.</summary>
		public static IEnumerable<SceneData> StandInAllSceneData()
		{
			foreach (var s in s_Loaded.ToArray()) yield return s;
			if (s_DontDestroy != null) yield return s_DontDestroy;
		}

		public static void StandInDontDestroyOnLoad(Object target)
		{
			if ((object)target == null || target.StandInDestroyed) return;
			var go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go == null) return;
			var t = go.transform;
			if ((object)t.StandInParent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			if (s_DontDestroy == null) { s_DontDestroy = NewScene("DontDestroyOnLoad"); s_DontDestroy.IsLoaded = true; s_DontDestroy.Path = ""; }
			if (go.StandInScene == s_DontDestroy) return;
			if (go.StandInScene != null) go.StandInScene.Roots.Remove(t);
			go.StandInScene = s_DontDestroy;
			s_DontDestroy.Roots.Add(t);
		}

		public static AsyncOperation StandInQueue(Action complete)
		{
			return StandInQueueOp(new AsyncOperation { StandInOnComplete = complete });
		}

		/// <summary>Queues an operation: progress 0.9 on the next frame, then done (when its activation is allowed).</summary>
		public static AsyncOperation StandInQueueOp(AsyncOperation op)
		{
			op.StandInStartFrame = Time.frameCount;
			s_PendingOps.Add(op);
			return op;
		}

		/// <summary>Start of a frame: runs the LoadScene calls of the last frame and advances async operations.</summary>
		public static void StandInProcessPending()
		{
			while (s_PendingLoads.Count > 0)
			{
				var p = s_PendingLoads[0];
				s_PendingLoads.RemoveAt(0);
				StandInLoadNow(p.Key, p.Value);
			}
			foreach (var op in s_PendingOps.ToArray())
				if (op.StandInTick()) s_PendingOps.Remove(op);
		}

		/// <summary>Loads a scene now: makes the empty scene; Single unloads every other scene (not DontDestroyOnLoad).</summary>
		public static Scene StandInLoadNow(string sceneName, LoadSceneMode mode)
		{
			var d = NewScene(sceneName);
			if (mode == LoadSceneMode.Single)
			{
				foreach (var old in s_Loaded.ToArray()) StandInUnloadNow(old, false);
				var prev = s_Active;
				s_Loaded.Add(d);
				d.IsLoaded = true;
				s_Active = d;
				Time.StandInLevelLoaded();
				StandInPopulate(d);
				RaiseActiveChanged(prev, d);
			}
			else
			{
				s_Loaded.Add(d);
				d.IsLoaded = true;
				if (s_Active == null) s_Active = d;
				StandInPopulate(d);
			}
			var h = sceneLoaded; if (h != null) h(d.Scene, mode);
			return d.Scene;
		}

		/// <summary>Treats an existing scene as just loaded (UnityHost.Start with objects made before it).</summary>
		public static void StandInRaiseLoaded(Scene scene, LoadSceneMode mode)
		{
			var h = sceneLoaded; if (h != null) h(scene, mode);
		}

		public static void StandInUnloadNow(SceneData d, bool pickNewActive = true)
		{
			if (!d.IsLoaded) return;
			foreach (var r in d.Roots.ToArray()) Engine.DestroyNow(r.gameObject);
			d.IsLoaded = false;
			s_Loaded.Remove(d);
			var h = sceneUnloaded; if (h != null) h(d.Scene);
			if (s_Active == d)
			{
				s_Active = null;
				if (pickNewActive && s_Loaded.Count > 0) { s_Active = s_Loaded[0]; RaiseActiveChanged(d, s_Active); }
			}
		}

		public static void StandInReset()
		{
			foreach (var s in StandInAllSceneData()) foreach (var r in s.Roots.ToArray()) Engine.DestroyNow(r.gameObject);
			foreach (var r in s_Prefabs.Roots.ToArray()) Engine.DestroyNow(r.gameObject);
			s_Loaded.Clear(); s_AllScenes.Clear(); s_Active = null; s_DontDestroy = null;
			s_PendingLoads.Clear(); s_PendingOps.Clear(); s_Populating = null;
			sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
		}

		static void RaiseActiveChanged(SceneData prev, SceneData now)
		{
			var h = activeSceneChanged;
			if (h != null) h(prev == null ? default(Scene) : prev.Scene, now == null ? default(Scene) : now.Scene);
		}

		static SceneData NewScene(string name)
		{
			var n = name ?? "";
			var slash = n.LastIndexOf('/');
			var shortName = slash >= 0 ? n.Substring(slash + 1) : n;
			if (shortName.EndsWith(".unity")) shortName = shortName.Substring(0, shortName.Length - 6);
			int index = UnityHost.BuildScenes.IndexOf(shortName);
			if (index < 0) index = UnityHost.BuildScenes.IndexOf(n);
			var d = new SceneData { Handle = ++s_NextHandle, Name = shortName, BuildIndex = index, Path = "Assets/Scenes/" + shortName + ".unity" };
			s_AllScenes[d.Handle] = d;
			return d;
		}

		static string NameOf(int buildIndex)
		{
			if (buildIndex >= 0 && buildIndex < UnityHost.BuildScenes.Count) return UnityHost.BuildScenes[buildIndex];
			Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings");
			return null;
		}
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>A scene's state behind the Scene handle (stand-in only).</summary>
	public sealed partial class SceneData
	{
		public int Handle;
		public string Name, Path;
		public int BuildIndex = -1;
		public bool IsLoaded;
		/// <summary>The holder of prefab assets (UnityHost.CreatePrefab): objects in it never wake and are not in any scene.</summary>
		public bool IsPrefabHolder;
		public readonly List<Transform> Roots = new List<Transform>();
		public UnityEngine.SceneManagement.Scene Scene { get { return new UnityEngine.SceneManagement.Scene(Handle); } }
	}
}
