using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Class that monitors how far the player is into the temple.
	/// </summary>
	public class TempleEnter : MonoBehaviour
	{
		public bool DirectionRightToLeft = true;
		protected DayNight _dayNight;
		protected float _depth;
		protected BoxCollider2D _collider;
		protected float _colliderLength;
		protected float _currentDayTimeOnEnter;

		private void Start()
		{
			_dayNight = BGLevelManager.Instance.DayNightManager;
			_collider = GetComponent<BoxCollider2D>();
			// World-space width of the box, used to turn a position into a 0 to 1 depth.
			_colliderLength = _collider.bounds.max.x - _collider.bounds.min.x;
		}

		/// <summary>
		/// Fires when the player enters the temple entrance
		/// </summary>
		/// <param name="collider"></param>
		private void OnTriggerEnter2D(Collider2D collider)
		{
			if (collider.CompareTag("Player"))
			{
				_dayNight.SetIsInTemple(true);
				_currentDayTimeOnEnter = _dayNight.DayTime;
			}
		}

		/// <summary>
		/// Fires when the player leaves the temple entrance
		/// </summary>
		/// <param name="collider"></param>
		private void OnTriggerExit2D(Collider2D collider)
		{
			// Depth comes from the last stay update, so the flag is cleared only when leaving near
			// the entrance edge, below 0.1.
			if (_depth < 0.1f && collider.CompareTag("Player"))
			{
				_dayNight.SetIsInTemple(false);
			}
		}
		private void OnTriggerStay2D(Collider2D collider)
		{
			if (_dayNight.IsInTemple && collider.CompareTag("Player"))
			{
				if (DirectionRightToLeft)
				{
					// E.g. box from x 10 to 20 entered right to left, player at x 17: depth (20 -
					// 17) / 10 = 0.3.
					_depth = (_collider.bounds.max.x - collider.transform.position.x) / _colliderLength;
				}
				else
				{
					_depth = (collider.transform.position.x - _collider.bounds.min.x) / _colliderLength;
				}
				_dayNight.TempleDepth = _depth;
			}
		}
	}
}
