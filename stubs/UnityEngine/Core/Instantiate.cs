// Stand-in for Unity's Instantiate: copies a GameObject hierarchy and its components (serialized field values copied,
// references into the copied hierarchy remapped to the copies), then wakes the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
	public static partial class Engine
	{
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.StandInDestroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null) return CloneAsset(original);

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(srcGo, null, map);
			foreach (var kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component) CopyComponent((Component)kv.Key, (Component)kv.Value, map);
			root.name = srcGo.name + "(Clone)";

			var rt = root.transform;
			var srcT = srcGo.transform;
			if ((object)parent != null)
			{
				rt.StandInParent = parent;
				parent.StandInChildren.Add(rt);
				if (!position.HasValue && instantiateInWorldSpace) { rt.position = srcT.position; rt.rotation = srcT.rotation; }
			}
			else
			{
				var scene = SceneManager.StandInCreationScene();
				root.StandInScene = scene;
				scene.Roots.Add(rt);
				if (!position.HasValue) { rt.localPosition = srcT.position; rt.localRotation = srcT.rotation; }
			}
			if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation ?? new Quaternion(0f, 0f, 0f, 1f); }

			foreach (var g in Walk(root))
				foreach (var c in g.StandInComponents) if (!(c is Transform)) Register(c);
			if (root.activeInHierarchy) HierarchyActiveChanged(root, true); // deferred while a scene is being built
			object result;
			return map.TryGetValue(original, out result) ? (Object)result : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = (GameObject)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
			InitGameObject(go, src);
			map[src] = go;
			foreach (var c in src.StandInComponents)
			{
				if (c.StandInDestroyed) continue;
				var copy = Construct(go, c.GetType());
				go.StandInComponents.Add(copy);
				map[c] = copy;
			}
			var t = go.transform;
			t.StandInParent = parent;
			if ((object)parent != null) parent.StandInChildren.Add(t);
			foreach (var ch in src.transform.StandInChildren)
				if (!ch.gameObject.StandInDestroyed) CloneTree(ch.gameObject, t, map);
			return go;
		}

		static readonly ConstructorInfo s_GameObjectInit = typeof(Object).GetConstructor(Type.EmptyTypes); // Object's own constructor (instance id)
		static readonly FieldInfo[] s_GameObjectFields = typeof(GameObject).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);

		/// <summary>Makes an uninitialised GameObject a copy of src's own state (no scene, no components yet).</summary>
		static void InitGameObject(GameObject go, GameObject src)
		{
			s_GameObjectInit.Invoke(go, null); // instance id
			foreach (var f in s_GameObjectFields)
			{
				if (f.FieldType == typeof(List<Component>)) f.SetValue(go, new List<Component>());
				else if (f.FieldType == typeof(SceneData)) f.SetValue(go, null);
				else f.SetValue(go, f.GetValue(src));
			}
			go.name = src.name;
			go.layer = src.layer;
			go.isStatic = src.isStatic;
			go.hideFlags = src.hideFlags;
		}

		static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
		{
			dst.hideFlags = src.hideFlags;
			var b = src as Behaviour;
			if (b != null && !b.enabled) SetEnabledSilently((Behaviour)dst, false);
			var st = src as Transform;
			if (st != null)
			{
				var dt = (Transform)dst;
				dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			}
			CopyWithCallbacks(src, dst, src.GetType(), map, 0);
		}

		/// <summary>CopyFields, with ISerializationCallbackReceiver's OnBeforeSerialize on the source and OnAfterDeserialize on the copy.</summary>
		static void CopyWithCallbacks(object src, object dst, Type type, Dictionary<object, object> map, int depth)
		{
			var before = src as ISerializationCallbackReceiver;
			if (before != null) { try { before.OnBeforeSerialize(); } catch (Exception e) { Debug.LogException(e); } }
			CopyFields(src, dst, type, map, depth);
			var after = dst as ISerializationCallbackReceiver;
			if (after != null) { try { after.OnAfterDeserialize(); } catch (Exception e) { Debug.LogException(e); } }
		}

		static readonly FieldInfo s_EnabledField = typeof(Behaviour).GetField("m_Enabled", BindingFlags.Instance | BindingFlags.NonPublic);
		static void SetEnabledSilently(Behaviour b, bool value) { s_EnabledField.SetValue(b, value); }

		/// <summary>
		/// As Unity's serializer does for a new component or asset: a serialized field of the
		/// project's types left null becomes an empty string, array or list, or a new instance of
		/// its [Serializable] class. References to Unity objects stay null.
		/// </summary>
		public static void FillSerializedDefaults(object obj, Type type, int depth)
		{
			if (depth > 7) return;
			for (var t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsLiteral || f.IsInitOnly || f.GetValue(obj) != null) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					Type ft = f.FieldType;
					if (ft.IsValueType || typeof(Object).IsAssignableFrom(ft) || !JsonUtility.IsSerializableType(ft)) continue;
					object value;
					if (ft == typeof(string)) value = "";
					else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.GetConstructor(Type.EmptyTypes) == null) continue;
					else
					{
						value = Activator.CreateInstance(ft);
						if (!ft.IsGenericType) FillSerializedDefaults(value, ft, depth + 1);
					}
					f.SetValue(obj, value);
				}
			}
		}

		static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

		static bool IsCoreType(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(GameObject) || t == typeof(ScriptableObject);
		}

		/// <summary>Copies field values from src to dst: every field for engine stand-in types, the Unity-serialized fields for project types.</summary>
		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
		{
			for (var t = type; t != null && t != typeof(object) && !IsCoreType(t); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					// A [SerializeReference] field declared as an interface, an abstract class or
					// object fails IsSerializableType and is skipped, so the copy keeps what its
					// constructor set; Unity copies such a field along with the object it refers
					// to.
					if (!engine && (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.IsDefined(typeof(SerializeReference), false))
						|| !JsonUtility.IsSerializableType(f.FieldType))) continue;
					object v;
					if (!CopyValue(f.GetValue(src), f.FieldType, map, depth, engine, out v)) continue;
					f.SetValue(dst, v);
				}
			}
		}

		/// <summary>A copy of a field value; false when the value is not copied (the copy keeps what its constructor made).</summary>
		static bool CopyValue(object v, Type declared, Dictionary<object, object> map, int depth, bool engine, out object result)
		{
			result = v;
			// A null field stays null in the copy; Unity's serializer gives a null field of a
			// [Serializable] class that is not [SerializeReference] a new instance on the copy.
			if (v == null) return true;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsPointer) return true;
			var o = v as Object;
			if (o != null) { object m; if (map.TryGetValue(o, out m)) result = m; return true; }
			if (depth >= 10) return engine;
			if (t.IsArray)
			{
				var a = (Array)v;
				if (a.Rank != 1) return engine;
				var et = t.GetElementType();
				var copy = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) { object e; if (CopyValue(a.GetValue(i), et, map, depth + 1, engine, out e)) copy.SetValue(e, i); }
				result = copy;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var src = (IList)v;
				var copy = (IList)Activator.CreateInstance(t);
				var et = t.GetGenericArguments()[0];
				foreach (var item in src) { object e; CopyValue(item, et, map, depth + 1, engine, out e); copy.Add(e); }
				result = copy;
				return true;
			}
			if (t.IsValueType)
			{
				if (IsEngineType(t) || t.IsPrimitive) return true;
				var box = Activator.CreateInstance(t);
				CopyFields(v, box, t, map, depth + 1);
				result = box;
				return true;
			}
			if (engine && v is IDictionary && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				var copy = (IDictionary)Activator.CreateInstance(t);
				var vt = t.GetGenericArguments()[1];
				foreach (DictionaryEntry de in (IDictionary)v) { object e; CopyValue(de.Value, vt, map, depth + 1, true, out e); copy[de.Key] = e; }
				result = copy;
				return true;
			}
			if (!typeof(Delegate).IsAssignableFrom(t) && !(v is IDictionary) && (JsonUtility.IsSerializableType(t) || (engine && IsEngineType(t))))
			{
				object copy;
				var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				copy = ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				// Each occurrence gets its own copy, so two [SerializeReference] fields that point
				// at one object end up pointing at two objects; Unity keeps such references shared
				// within one component.
				CopyWithCallbacks(v, copy, t, map, depth + 1);
				result = copy;
				return true;
			}
			return engine;
		}

		/// <summary>Instantiate of an asset (ScriptableObject, material, ...): a field copy with "(Clone)" added to the name.</summary>
		static Object CloneAsset(Object original)
		{
			var t = original.GetType();
			Object copy;
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				copy = (Object)Activator.CreateInstance(t, true);
			else
			{
				copy = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				s_GameObjectInit.Invoke(copy, null); // instance id
				if (copy is ScriptableObject) Assets.Add(copy);
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { { original, copy } };
			CopyWithCallbacks(original, copy, t, map, 0);
			copy.name = original.name + "(Clone)";
			copy.hideFlags = original.hideFlags;
			if (copy is ScriptableObject)
			{
				var info = TypeInfo.Get(t);
				Messages.Call(copy, info.Awake);
				Messages.Call(copy, info.OnEnable);
			}
			return copy;
		}
	}
}
