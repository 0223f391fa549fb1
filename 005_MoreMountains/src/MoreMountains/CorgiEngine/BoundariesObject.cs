/*
 * Keeps the first player's x inside this trigger's box. With Right set, the player can go no
 * further right than the box width minus 0.2; with Left set, no further left than 0.2 past this
 * object's x.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class BoundariesObject : MonoBehaviour
	{
		public bool Right;
		public bool Left;
		protected Vector3 _colliderSize;
		protected float _offset = 0.2f;

		private void Start()
		{
			// The world-space size is read once, so later scaling is not picked up.
			_colliderSize = gameObject.GetComponent<BoxCollider2D>().bounds.size;
		}

		public void OnTriggerStay2D(Collider2D collider)
		{
			if (collider.gameObject != LevelManager.Instance.Players[0].gameObject)
			{
				return;
			}

			GameObject player = LevelManager.Instance.Players[0].gameObject;
			if (player != null)
			{
				Vector3 playerPosition = player.transform.position;
				
				// For example, with the object at x 10 and a width of 2, the right limit is 11.8
				// and the left limit is 10.2. This assumes the box extends rightward from the
				// pivot.
				if (Right && playerPosition.x > (transform.position.x + _colliderSize.x - _offset))
				{
					playerPosition.x = transform.position.x + _colliderSize.x - _offset;
					player.transform.position = playerPosition;
				}
				if (Left && playerPosition.x < (transform.position.x + _offset))
				{
					playerPosition.x = transform.position.x + _offset;
					player.transform.position = playerPosition;
				}
			}
		}
	}
}
