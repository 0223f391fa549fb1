using MoreMountains.Tools;
using System.Collections;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	// this part breaks the level when called;
	// it also adds delay depending on the block and depending on if blocks are set specifically to delay, or 'wave' the level falling
	public class MoldyTerrain : MonoBehaviour
	{
		public float DelayForDemolish = 0.75f;
		public float DelayBetweenBlocksFall = 0.2f;
		public bool FallInOrder;

		private int _childCount;

		public void Demolish()
		{
			// Stores the highest child index.
			_childCount = transform.childCount - 1;
			Invoke("DemolishWithDelay", DelayForDemolish);
		}

		protected void DemolishWithDelay()
		{
			// Only active children fall.
			for (int i = _childCount; i > -1; i--)
			{
				if (transform.GetChild(i).gameObject.activeInHierarchy)
				{
					StartCoroutine(DemolishBlock(transform.GetChild(i).gameObject, i));
				}
			}
		}

		protected IEnumerator DemolishBlock(GameObject go, int index)
		{
			float delay;
			if (FallInOrder)
			{
				delay = index * DelayBetweenBlocksFall;
			}
			else
			{
				// Uses integer division. With 24 children (_childCount 23), index 0 waits 2·0.05 =
				// 0.10 and index 12 waits 0, each plus 0.03–0.07 random. Higher indices fall
				// earlier.
				delay = (Mathf.FloorToInt(_childCount / 8) - Mathf.FloorToInt(index / 6)) * 0.05f;
				delay += Random.Range(0.03f, 0.07f);
			}
			yield return new WaitForSeconds(delay);

			// Blocks become dynamic with low gravity, so they drift down slowly.
			go.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
			go.GetComponent<Rigidbody2D>().gravityScale = 0.3f;
		}
	}
}
