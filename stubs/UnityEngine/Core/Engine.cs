// Stand-in for the Unity player's native side: object life cycle, hierarchy, search, messages and Instantiate copies.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
	/// <summary>The engine core behind GameObject/Component (stand-in only, no Unity equivalent).</summary>
	public static partial class Engine
	{
		[ThreadStatic] static GameObject s_ConstructingFor;
		/// <summary>The GameObject a component being constructed belongs to.</summary>
		public static GameObject ConstructingFor { get { return s_ConstructingFor; } }

		/// <summary>Every live component that has a frame message (Start, Update, FixedUpdate, LateUpdate, OnGUI), in creation order.</summary>
		public static readonly List<Component> LoopComponents = new List<Component>();
		/// <summary>Live ScriptableObjects (for FindObjectsOfType / Resources.FindObjectsOfTypeAll).</summary>
		public static readonly List<Object> Assets = new List<Object>();

		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();

		// ---------------- creation ----------------
		public static void CreateGameObject(GameObject go, Type[] components)
		{
			bool rect = false;
			if (components != null) foreach (var t in components) if (t == typeof(RectTransform)) rect = true;
			var tr = (Transform)Construct(go, rect ? typeof(RectTransform) : typeof(Transform));
			go.StandInComponents.Add(tr);
			var scene = SceneManager.StandInCreationScene();
			go.StandInScene = scene;
			scene.Roots.Add(tr);
			if (s_DeferDepth > 0) Defer(go);
			if (components != null)
				foreach (var t in components)
					if (t != null && !typeof(Transform).IsAssignableFrom(t)) AddComponent(go, t);
		}

		static Component Construct(GameObject go, Type type)
		{
			var prev = s_ConstructingFor;
			s_ConstructingFor = go;
			try { var c = (Component)Activator.CreateInstance(type, true); c.StandInGameObject = go; FillSerializedDefaults(c, type, 0); return c; }
			catch (TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			finally { s_ConstructingFor = prev; }
		}

		public static Component AddComponent(GameObject go, Type type)
		{
			// A destroyed GameObject gives an error log and null here, whereas Unity throws a
			// MissingReferenceException on AddComponent to a destroyed GameObject.
			if (go.StandInDestroyed) { Debug.LogError("Can't add component to a destroyed GameObject"); return null; }
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsGenericTypeDefinition)
			{ Debug.LogError("AddComponent failed: '" + type + "' is not a component type that can be added"); return null; }
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(go.transform is RectTransform)) return ReplaceTransform(go);
				return go.transform;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && GetComponent(go, req) == null) AddComponent(go, req);
			var c = Construct(go, type);
			go.StandInComponents.Add(c);
			Register(c);
			if (s_DeferDepth > 0) Defer(go);
			else if (go.activeInHierarchy) Activate(c);
			return c;
		}

		static Transform ReplaceTransform(GameObject go)
		{
			var old = go.transform;
			var rt = (RectTransform)Construct(go, typeof(RectTransform));
			rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
			rt.StandInParent = old.StandInParent;
			var list = Siblings(old);
			list[list.IndexOf(old)] = rt;
			foreach (var ch in old.StandInChildren) { ch.StandInParent = rt; rt.StandInChildren.Add(ch); }
			old.StandInChildren.Clear();
			go.StandInComponents[0] = rt;
			old.StandInMarkDestroyed();
			return rt;
		}

		static void Register(Component c)
		{
			var info = TypeInfo.Get(c.GetType());
			if (info.HasLoop) LoopComponents.Add(c);
		}

		// ---------------- deferred waking (a scene being built) ----------------
		static int s_DeferDepth;
		static readonly List<GameObject> s_Deferred = new List<GameObject>();
		static readonly HashSet<GameObject> s_DeferredSet = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);

		static void Defer(GameObject go) { if (s_DeferredSet.Add(go)) s_Deferred.Add(go); }

		/// <summary>Runs build with Awake/OnEnable held back, then wakes every object it made or changed, in creation order,
		/// as a scene load does after all its objects exist (so fields set in build are there in Awake).</summary>
		public static void BuildThenWake(Action build)
		{
			s_DeferDepth++;
			try { build(); }
			finally { s_DeferDepth--; }
			if (s_DeferDepth > 0) return;
			while (s_Deferred.Count > 0)
			{
				var list = s_Deferred.ToArray();
				s_Deferred.Clear();
				s_DeferredSet.Clear();
				foreach (var go in list)
					foreach (var c in go.StandInComponents.ToArray())
					{
						if (go.StandInDestroyed || !go.activeInHierarchy) break;
						if (!c.StandInDestroyed) Activate(c);
					}
			}
		}

		// ---------------- activation ----------------
		public static void Activate(Component c)
		{
			var go = c.StandInGameObject;
			var info = TypeInfo.Get(c.GetType());
			if (!c.StandInAwoken)
			{
				c.StandInAwoken = true;
				Messages.Call(c, info.Awake);
			}
			if (c.StandInDestroyed || !go.activeInHierarchy) return;
			var b = c as Behaviour;
			if ((b == null || b.enabled) && !c.StandInEnabledCalled)
			{
				c.StandInEnabledCalled = true;
				Messages.Call(c, info.OnEnable);
			}
		}

		public static void Deactivate(Component c)
		{
			if (c.StandInEnabledCalled)
			{
				c.StandInEnabledCalled = false;
				Messages.Call(c, TypeInfo.Get(c.GetType()).OnDisable);
			}
			var mb = c as MonoBehaviour;
			if (mb != null) Coroutines.StopAll(mb);
		}

		public static void HierarchyActiveChanged(GameObject go, bool active)
		{
			if (active && s_DeferDepth > 0) { foreach (var g in Walk(go)) Defer(g); return; }
			foreach (var c in go.StandInComponents.ToArray())
			{
				if (c.StandInDestroyed) continue;
				if (active) { if (!go.activeInHierarchy) return; Activate(c); }
				else Deactivate(c);
			}
			foreach (var child in go.transform.StandInChildren.ToArray())
				if (child.gameObject.activeSelf && !child.gameObject.StandInDestroyed) HierarchyActiveChanged(child.gameObject, active);
		}

		public static void EnabledChanged(Behaviour b)
		{
			var go = b.StandInGameObject;
			if (b.StandInDestroyed || (object)go == null || !go.activeInHierarchy) return;
			var info = TypeInfo.Get(b.GetType());
			if (b.enabled)
			{
				if (s_DeferDepth > 0) { Defer(go); return; }
				if (!b.StandInAwoken) { Activate(b); return; }
				if (!b.StandInEnabledCalled) { b.StandInEnabledCalled = true; Messages.Call(b, info.OnEnable); }
			}
			else if (b.StandInEnabledCalled) { b.StandInEnabledCalled = false; Messages.Call(b, info.OnDisable); }
		}

		// ---------------- hierarchy ----------------
		public static List<Transform> Siblings(Transform t)
		{
			if ((object)t.StandInParent != null) return t.StandInParent.StandInChildren;
			var s = t.gameObject.StandInScene;
			return s != null ? s.Roots : new List<Transform>();
		}

		public static void Reparent(Transform t, Transform newParent)
		{
			var go = t.gameObject;
			bool wasActive = go.activeInHierarchy;
			var scene = t.root.gameObject.StandInScene;
			if ((object)t.StandInParent != null) t.StandInParent.StandInChildren.Remove(t);
			else if (scene != null) scene.Roots.Remove(t);
			t.StandInParent = newParent;
			if ((object)newParent != null) { newParent.StandInChildren.Add(t); go.StandInScene = null; }
			else
			{
				if (scene == null) scene = SceneManager.StandInCreationScene();
				go.StandInScene = scene;
				scene.Roots.Add(t);
			}
			bool nowActive = go.activeInHierarchy;
			if (wasActive != nowActive) HierarchyActiveChanged(go, nowActive);
		}

		/// <summary>Depth-first walk of a hierarchy.</summary>
		public static IEnumerable<GameObject> Walk(GameObject go)
		{
			yield return go;
			foreach (var c in go.transform.StandInChildren.ToArray())
				foreach (var g in Walk(c.gameObject)) yield return g;
		}

		/// <summary>Every live GameObject in every loaded scene and in DontDestroyOnLoad.</summary>
		public static IEnumerable<GameObject> AllGameObjects()
		{
			foreach (var s in SceneManager.StandInAllSceneData())
				foreach (var r in s.Roots.ToArray())
					foreach (var g in Walk(r.gameObject)) yield return g;
		}

		// ---------------- component queries ----------------
		public static Component GetComponent(GameObject go, Type type)
		{
			if (type == null) return null;
			foreach (var c in go.StandInComponents) if (!c.StandInDestroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public static List<Component> GetComponents(GameObject go, Type type, bool children, bool parents, bool includeInactive)
		{
			var r = new List<Component>();
			if (type == null) return r;
			if (children)
			{
				foreach (var g in Walk(go))
					if (includeInactive || g.activeInHierarchy) Collect(g, type, r);
			}
			else if (parents)
			{
				for (var t = go.transform; (object)t != null; t = t.StandInParent)
					if (includeInactive || t.gameObject.activeInHierarchy) Collect(t.gameObject, type, r);
			}
			else Collect(go, type, r);
			return r;
		}

		static void Collect(GameObject g, Type type, List<Component> r)
		{
			foreach (var c in g.StandInComponents) if (!c.StandInDestroyed && type.IsInstanceOfType(c)) r.Add(c);
		}

		public static T[] Cast<T>(List<Component> list)
		{
			var a = new T[list.Count];
			for (int i = 0; i < a.Length; i++) a[i] = (T)(object)list[i];
			return a;
		}

		static readonly Dictionary<(string, Type), Type> s_TypeByName = new Dictionary<(string, Type), Type>();

		/// <summary>A component type by class name or full name, from every loaded assembly (GetComponent(string)).</summary>
		public static Type FindType(string name) { return FindType(name, typeof(Component)); }

		public static Type FindType(string name, Type baseType)
		{
			if (string.IsNullOrEmpty(name)) return null;
			Type found;
			if (s_TypeByName.TryGetValue((name, baseType), out found)) return found;
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (var t in types)
					if (t != null && (t.Name == name || t.FullName == name) && baseType.IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			if (found != null) s_TypeByName[(name, baseType)] = found;
			return found;
		}

		// ---------------- search ----------------
		public static Object FindObjectOfType(Type type, bool includeInactive)
		{
			foreach (var o in FindAll(type, includeInactive, false)) return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			var r = new List<T>();
			foreach (var o in FindAll(typeof(T), includeInactive, false)) r.Add((T)o);
			return r.ToArray();
		}

		public static Object[] FindObjectsOfType(Type type, bool includeInactive)
		{
			return TypedArray(type, FindAll(type, includeInactive, false));
		}

		/// <summary>As Unity does, the array's element type is the requested type (so `as T[]` works).</summary>
		public static Object[] TypedArray(Type type, IEnumerable<Object> items)
		{
			var list = new List<Object>(items);
			var et = type != null && typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
			var a = (Object[])Array.CreateInstance(et, list.Count);
			for (int i = 0; i < a.Length; i++) a[i] = list[i];
			return a;
		}

		/// <summary>Live objects of a type: scene objects (active only unless includeInactive) and, for non-components, live ScriptableObjects.</summary>
		public static IEnumerable<Object> FindAll(Type type, bool includeInactive, bool includeAssets)
		{
			if (type == null) yield break;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
			{
				foreach (var g in AllGameObjects())
				{
					if (!includeInactive && !g.activeInHierarchy) continue;
					if (type.IsInstanceOfType(g)) yield return g;
					foreach (var c in g.StandInComponents.ToArray())
						if (!c.StandInDestroyed && type.IsInstanceOfType(c)) yield return c;
				}
			}
			if (includeAssets && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object)))
			{
				foreach (var r in SceneManager.StandInPrefabs.Roots.ToArray())
					foreach (var g in Walk(r.gameObject))
					{
						if (type.IsInstanceOfType(g)) yield return g;
						foreach (var c in g.StandInComponents.ToArray())
							if (!c.StandInDestroyed && type.IsInstanceOfType(c)) yield return c;
					}
			}
			if (includeAssets || !typeof(Component).IsAssignableFrom(type))
				foreach (var a in Assets.ToArray())
					if (!a.StandInDestroyed && type.IsInstanceOfType(a)) yield return a;
		}

		public static GameObject FindGameObject(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (var g in AllGameObjects()) if (g.activeInHierarchy && g.name == name) return g;
				return null;
			}
			bool rooted = name.StartsWith("/");
			var path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash), rest = slash < 0 ? "" : path.Substring(slash + 1);
			foreach (var g in AllGameObjects())
			{
				if (g.name != first || (rooted && (object)g.transform.StandInParent != null)) continue;
				var t = rest.Length == 0 ? g.transform : g.transform.Find(rest);
				if ((object)t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var r = new List<GameObject>();
			foreach (var g in AllGameObjects()) if (g.activeInHierarchy && g.CompareTag(tag)) r.Add(g);
			return r.ToArray();
		}

		// ---------------- messages ----------------
		/// <summary>Calls a method by name on every MonoBehaviour of an active GameObject; true if one received it.</summary>
		public static bool SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
				foreach (var c in go.StandInComponents.ToArray())
				{
					if (!(c is MonoBehaviour) || c.StandInDestroyed) continue;
					var m = Messages.FindForValue(c.GetType(), methodName, value, hasValue);
					if (m == null) continue;
					received = true;
					Messages.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			return received;
		}

		// ---------------- destruction ----------------
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.StandInDestroyed) return;
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : float.NegativeInfinity));
		}

		/// <summary>Destroys the objects whose Destroy time has come (end of frame).</summary>
		public static void ProcessDestroys()
		{
			if (s_PendingDestroy.Count == 0) return;
			var now = Time.time;
			var due = new List<Object>();
			for (int i = 0; i < s_PendingDestroy.Count; i++)
				if (s_PendingDestroy[i].Value <= now) { due.Add(s_PendingDestroy[i].Key); s_PendingDestroy.RemoveAt(i); i--; }
			foreach (var o in due) DestroyNow(o);
		}

		public static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.StandInDestroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) HierarchyActiveChanged(go, false);
				var t = go.transform;
				var scene = t.root.gameObject.StandInScene;
				if ((object)t.StandInParent != null) t.StandInParent.StandInChildren.Remove(t);
				else if (scene != null) scene.Roots.Remove(t);
				DestroyTree(go);
				return;
			}
			var c = obj as Component;
			if (c != null)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
				var owner = c.StandInGameObject;
				if ((object)owner != null && owner.activeInHierarchy) Deactivate(c);
				DestroyComponent(c);
				if ((object)owner != null) owner.StandInComponents.Remove(c);
				return;
			}
			if (obj is ScriptableObject)
			{
				var info = TypeInfo.Get(obj.GetType());
				Messages.Call(obj, info.OnDisable);
				Messages.Call(obj, info.OnDestroy);
				Assets.Remove(obj);
			}
			obj.StandInMarkDestroyed();
		}

		static void DestroyTree(GameObject go)
		{
			foreach (var c in go.StandInComponents.ToArray()) DestroyComponent(c);
			go.StandInMarkDestroyed();
			foreach (var ch in go.transform.StandInChildren.ToArray()) DestroyTree(ch.gameObject);
		}

		static void DestroyComponent(Component c)
		{
			if (c.StandInDestroyed) return;
			var mb = c as MonoBehaviour;
			if (mb != null) { Coroutines.StopAll(mb); Invokes.Cancel(mb, null); }
			if (c.StandInAwoken) Messages.Call(c, TypeInfo.Get(c.GetType()).OnDestroy);
			c.StandInMarkDestroyed();
		}

		/// <summary>Tests: forget every object and pending destroy without calling messages.</summary>
		public static void ResetObjects()
		{
			s_DeferDepth = 0; s_Deferred.Clear(); s_DeferredSet.Clear();
			s_PendingDestroy.Clear();
			LoopComponents.Clear();
			Assets.Clear();
		}
	}
}
