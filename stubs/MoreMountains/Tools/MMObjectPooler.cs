// Stand-in for MoreMountains Tools' object pooling (MMObjectPooler, MMSimpleObjectPooler, MMPoolableObject): pooled copies are reused when inactive, "destroying" one deactivates it.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>Base of the poolers: hands out an inactive pooled object, or null.</summary>
	public abstract class MMObjectPooler : MonoBehaviour
	{
		public abstract GameObject GetPooledGameObject();
	}

	/// <summary>Pools copies of one prefab: GetPooledGameObject returns an inactive copy, creating one when none is free (if the pool can expand).</summary>
	public class MMSimpleObjectPooler : MMObjectPooler
	{
		public GameObject GameObjectToPool;
		public int PoolSize = 20;
		public bool PoolCanExpand = true;

		protected List<GameObject> _pooledGameObjects = new List<GameObject>();

		protected virtual void Awake()
		{
			FillObjectPool();
		}

		/// <summary>Creates inactive copies up to PoolSize.</summary>
		public virtual void FillObjectPool()
		{
			if (GameObjectToPool == null)
			{
				return;
			}
			while (_pooledGameObjects.Count < PoolSize)
			{
				AddOneObjectToThePool();
			}
		}

		public override GameObject GetPooledGameObject()
		{
			_pooledGameObjects.RemoveAll(pooled => pooled == null);
			foreach (GameObject pooled in _pooledGameObjects)
			{
				if (!pooled.activeInHierarchy)
				{
					return pooled;
				}
			}
			if (PoolCanExpand && GameObjectToPool != null)
			{
				return AddOneObjectToThePool();
			}
			return null;
		}

		protected virtual GameObject AddOneObjectToThePool()
		{
			GameObject newGameObject = Instantiate(GameObjectToPool);
			newGameObject.SetActive(false);
			newGameObject.name = GameObjectToPool.name + "-" + _pooledGameObjects.Count;
			_pooledGameObjects.Add(newGameObject);
			return newGameObject;
		}
	}

	/// <summary>A pooled object: Destroy deactivates it, and a positive LifeTime does so automatically that many seconds after it is enabled.</summary>
	public class MMPoolableObject : MonoBehaviour
	{
		public delegate void Events();
		public event Events OnSpawnComplete;

		/// <summary>Seconds before the object deactivates itself once enabled; 0 or less means never.</summary>
		public float LifeTime = 0f;

		protected Coroutine _lifeTimeCoroutine;

		protected virtual void OnEnable()
		{
			if (LifeTime > 0f)
			{
				_lifeTimeCoroutine = StartCoroutine(DestroyAfterLifeTime());
			}
		}

		protected virtual void OnDisable()
		{
			if (_lifeTimeCoroutine != null)
			{
				StopCoroutine(_lifeTimeCoroutine);
				_lifeTimeCoroutine = null;
			}
		}

		protected virtual IEnumerator DestroyAfterLifeTime()
		{
			yield return new WaitForSeconds(LifeTime);
			_lifeTimeCoroutine = null;
			Destroy();
		}

		protected virtual void Update() { }

		/// <summary>Returns the object to its pool (deactivates it).</summary>
		public virtual void Destroy()
		{
			gameObject.SetActive(false);
		}

		public virtual void TriggerOnSpawnComplete()
		{
			if (OnSpawnComplete != null)
			{
				OnSpawnComplete();
			}
		}
	}
}
