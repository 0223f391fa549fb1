// Stand-in for Unity Addressables: scene loads go through the stand-in's SceneManager (done on the next frame); no other assets exist here.
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
	public enum AsyncOperationStatus { None = 0, Succeeded = 1, Failed = 2 }

	/// <summary>Stand-in only: the shared state behind the handle structs.</summary>
	public sealed partial class StandInOperation
	{
		public object Result;
		public AsyncOperationStatus Status;
		public bool IsDone;
		public float PercentComplete;
		public Exception OperationException;
		public bool Released;
		public event Action<StandInOperation> Done;
		readonly TaskCompletionSource<object> m_Tcs = new TaskCompletionSource<object>();
		public Task<object> Task { get { return m_Tcs.Task; } }

		public void Complete(object result, AsyncOperationStatus status, Exception error)
		{
			if (IsDone) return;
			Result = result; Status = status; OperationException = error; PercentComplete = 1f; IsDone = true;
			m_Tcs.TrySetResult(result);
			var d = Done; Done = null;
			if (d != null) d(this);
		}
	}

	public partial struct AsyncOperationHandle : IEnumerator, IEquatable<AsyncOperationHandle>
	{
		readonly StandInOperation m_Op;
		public AsyncOperationHandle(StandInOperation op) { m_Op = op; }
		public StandInOperation StandInOp { get { return m_Op; } }

		public bool IsValid() { return m_Op != null && !m_Op.Released; }
		public bool IsDone { get { return m_Op != null && m_Op.IsDone; } }
		public object Result { get { return m_Op == null ? null : m_Op.Result; } }
		public AsyncOperationStatus Status { get { return m_Op == null ? AsyncOperationStatus.None : m_Op.Status; } }
		public float PercentComplete { get { return m_Op == null ? 0f : m_Op.PercentComplete; } }
		public Exception OperationException { get { return m_Op == null ? null : m_Op.OperationException; } }
		public Task<object> Task { get { return m_Op.Task; } }
		public event Action<AsyncOperationHandle> Completed
		{
			add { var op = m_Op; var self = this; if (op.IsDone) value(self); else op.Done += o => value(self); }
			remove { }
		}
		public AsyncOperationHandle<T> Convert<T>() { return new AsyncOperationHandle<T>(m_Op); }

		object IEnumerator.Current { get { return null; } }
		bool IEnumerator.MoveNext() { return !IsDone; }
		void IEnumerator.Reset() { }

		public bool Equals(AsyncOperationHandle other) { return m_Op == other.m_Op; }
		public override bool Equals(object obj) { return obj is AsyncOperationHandle && Equals((AsyncOperationHandle)obj); }
		public override int GetHashCode() { return m_Op == null ? 0 : m_Op.GetHashCode(); }
	}

	public partial struct AsyncOperationHandle<TObject> : IEnumerator, IEquatable<AsyncOperationHandle<TObject>>
	{
		readonly StandInOperation m_Op;
		public AsyncOperationHandle(StandInOperation op) { m_Op = op; }
		public StandInOperation StandInOp { get { return m_Op; } }

		public bool IsValid() { return m_Op != null && !m_Op.Released; }
		public bool IsDone { get { return m_Op != null && m_Op.IsDone; } }
		public TObject Result { get { return m_Op != null && m_Op.Result is TObject ? (TObject)m_Op.Result : default(TObject); } }
		public AsyncOperationStatus Status { get { return m_Op == null ? AsyncOperationStatus.None : m_Op.Status; } }
		public float PercentComplete { get { return m_Op == null ? 0f : m_Op.PercentComplete; } }
		public Exception OperationException { get { return m_Op == null ? null : m_Op.OperationException; } }
		public Task<TObject> Task { get { var op = m_Op; return op.Task.ContinueWith(t => t.Result is TObject ? (TObject)t.Result : default(TObject), TaskContinuationOptions.ExecuteSynchronously); } }
		public event Action<AsyncOperationHandle<TObject>> Completed
		{
			add { var op = m_Op; var self = this; if (op.IsDone) value(self); else op.Done += o => value(self); }
			remove { }
		}
		public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> obj) { return new AsyncOperationHandle(obj.m_Op); }

		object IEnumerator.Current { get { return Result; } }
		bool IEnumerator.MoveNext() { return !IsDone; }
		void IEnumerator.Reset() { }

		public bool Equals(AsyncOperationHandle<TObject> other) { return m_Op == other.m_Op; }
		public override bool Equals(object obj) { return obj is AsyncOperationHandle<TObject> && Equals((AsyncOperationHandle<TObject>)obj); }
		public override int GetHashCode() { return m_Op == null ? 0 : m_Op.GetHashCode(); }
	}
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
	public partial struct SceneInstance
	{
		Scene m_Scene;
		string m_Name;
		LoadSceneMode m_Mode;
		public SceneInstance(Scene scene, string name, LoadSceneMode mode) { m_Scene = scene; m_Name = name; m_Mode = mode; }
		public Scene Scene { get { return m_Scene; } }
		/// <summary>Loads the scene (when it was loaded with activateOnLoad false) on the next frame.</summary>
		public AsyncOperation ActivateAsync()
		{
			if (m_Scene.isLoaded) { var done = SceneManager.StandInQueue(null); return done; }
			var name = m_Name; var mode = m_Mode;
			return SceneManager.StandInQueue(() => SceneManager.StandInLoadNow(name, mode));
		}
		public override int GetHashCode() { return m_Scene.GetHashCode(); }
		public override bool Equals(object obj) { return obj is SceneInstance && ((SceneInstance)obj).m_Scene == m_Scene; }
	}
}

namespace UnityEngine.AddressableAssets
{
	public static partial class Addressables
	{
		public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
		{
			var op = new StandInOperation();
			var name = key == null ? "" : key.ToString();
			var ao = SceneManager.StandInQueue(() =>
			{
				var scene = activateOnLoad ? SceneManager.StandInLoadNow(name, loadMode) : default(Scene);
				op.Complete(new SceneInstance(scene, name, loadMode), AsyncOperationStatus.Succeeded, null);
			});
			op.PercentComplete = 0f;
			ao.StandInOnProgress = () => { if (!op.IsDone) op.PercentComplete = 0.9f; };
			return new AsyncOperationHandle<SceneInstance>(op);
		}

		public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync(SceneInstance scene, bool autoReleaseHandle = true)
		{
			var op = new StandInOperation();
			var s = scene.Scene;
			SceneManager.StandInQueue(() =>
			{
				var d = SceneManager.StandInData(s.handle);
				if (d != null && d.IsLoaded) { SceneManager.StandInUnloadNow(d); op.Complete(scene, AsyncOperationStatus.Succeeded, null); }
				else op.Complete(scene, AsyncOperationStatus.Failed, new Exception("Scene to unload is not loaded"));
			});
			return new AsyncOperationHandle<SceneInstance>(op);
		}
		/// <summary>Unloads the scene of a load handle; with autoReleaseHandle the load handle is no longer valid afterwards.</summary>
		public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync(AsyncOperationHandle<SceneInstance> handle, bool autoReleaseHandle = true)
		{
			return UnloadSceneAsync((AsyncOperationHandle)handle, autoReleaseHandle);
		}
		public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync(AsyncOperationHandle handle, bool autoReleaseHandle = true)
		{
			var r = UnloadSceneAsync(handle.Result is SceneInstance ? (SceneInstance)handle.Result : default(SceneInstance), autoReleaseHandle);
			var loadOp = handle.StandInOp;
			if (autoReleaseHandle && loadOp != null) r.StandInOp.Done += o => loadOp.Released = true;
			return r;
		}

		/// <summary>No addressable assets exist here: the load fails on the next frame with a null result.</summary>
		public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
		{
			var op = new StandInOperation();
			SceneManager.StandInQueue(() => op.Complete(null, AsyncOperationStatus.Failed, new Exception("Addressable asset '" + key + "' is not available")));
			return new AsyncOperationHandle<TObject>(op);
		}

		public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false, bool trackHandle = true)
		{
			return LoadAssetAsync<GameObject>(key);
		}

		public static void Release<TObject>(TObject obj) { }
		public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { if (handle.StandInOp != null) handle.StandInOp.Released = true; }
		public static void Release(AsyncOperationHandle handle) { if (handle.StandInOp != null) handle.StandInOp.Released = true; }
		public static bool ReleaseInstance(GameObject instance) { if (instance) Object.Destroy(instance); return instance; }
	}
}
