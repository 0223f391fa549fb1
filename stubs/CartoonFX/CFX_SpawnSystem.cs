// Stand-in for Cartoon FX's CFX_SpawnSystem: a pool of copies per prefab; GetNextObject reuses an inactive copy or instantiates a new one.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem : MonoBehaviour
{
	static readonly Dictionary<GameObject, List<GameObject>> _pools = new Dictionary<GameObject, List<GameObject>>();

	/// <summary>
	/// An inactive pooled copy of sourceObj, or a new copy (made inactive first, as preloaded copies are).
	/// activateObject switches the copy on. Destroyed copies leave the pool.
	/// </summary>
	public static GameObject GetNextObject(GameObject sourceObj, bool activateObject = true)
	{
		if (sourceObj == null)
		{
			Debug.LogError("[CFX_SpawnSystem.GetNextObject()] Source object is null");
			return null;
		}
		List<GameObject> pool;
		if (!_pools.TryGetValue(sourceObj, out pool))
		{
			pool = new List<GameObject>();
			_pools.Add(sourceObj, pool);
		}
		pool.RemoveAll(o => o == null);

		GameObject obj = pool.Find(o => !o.activeSelf);
		if (obj == null)
		{
			obj = Instantiate(sourceObj);
			obj.SetActive(false);
			pool.Add(obj);
		}
		if (activateObject)
		{
			obj.SetActive(true);
		}
		return obj;
	}

	/// <summary>Switches off every pooled copy.</summary>
	public static void DisableAllObjects()
	{
		foreach (List<GameObject> pool in _pools.Values)
		{
			pool.RemoveAll(o => o == null);
			foreach (GameObject obj in pool)
			{
				obj.SetActive(false);
			}
		}
	}
}
