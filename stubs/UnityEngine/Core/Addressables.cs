// Stand-in for Unity Addressables: scene loads go through the stand-in's SceneManager (done on the next frame); no other assets exist here.
using System;
using System.Collections;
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
		public bool IsDone;
		public float PercentComplete;
		public bool Released;
		public event Action<StandInOperation> Done;

		/// <summary>
		/// Status and error are dropped, so a failed operation ends just like a successful one; the
		/// library's handles also report Status and OperationException.
		/// </summary>
		public void Complete(object result, AsyncOperationStatus status, Exception error)
		{
			if (IsDone) return;
			Result = result; PercentComplete = 1f; IsDone = true;
			var d = Done; Done = null;
			if (d != null) d(this);
		}
	}

	public partial struct AsyncOperationHandle : IEnumerator, IEquatable<AsyncOperationHandle>
	{
		readonly StandInOperation m_Op;
		public AsyncOperationHandle(StandInOperation op) { m_Op = op; }
		public StandInOperation StandInOp { get { return m_Op; } }

		public bool IsDone { get { return m_Op != null && m_Op.IsDone; } }
		public object Result { get { return m_Op == null ? null : m_Op.Result; } }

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
		public float PercentComplete { get { return m_Op == null ? 0f : m_Op.PercentComplete; } }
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
		public SceneInstance(Scene scene) { m_Scene = scene; }
		public Scene Scene { get { return m_Scene; } }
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
				// Without activateOnLoad no scene is loaded, and the result holds a default Scene;
				// Addressables loads the scene and waits for ActivateAsync.
				var scene = activateOnLoad ? SceneManager.StandInLoadNow(name, loadMode) : default(Scene);
				op.Complete(new SceneInstance(scene), AsyncOperationStatus.Succeeded, null);
			});
			op.PercentComplete = 0f;
			ao.StandInOnProgress = () => { if (!op.IsDone) op.PercentComplete = 0.9f; };
			return new AsyncOperationHandle<SceneInstance>(op);
		}

		/// <summary>
		/// autoReleaseHandle is ignored here, so the returned unload handle is never released.
		/// </summary>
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
	}
}
