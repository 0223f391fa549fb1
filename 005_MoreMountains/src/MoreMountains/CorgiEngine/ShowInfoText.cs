/*
 * Shows a localized place message once the player has crossed more than 90% of this box trigger in
 * the set direction. The message then waits for a 20 s cooldown.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class ShowInfoText : MonoBehaviour
	{
		[Space(10f), Header("Show Info Text")]
		public bool DirectionFromRightToLeft = true;

		[SerializeField, FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
		public string PastLocalizedString;

		[SerializeField, FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
		public string FutureLocalizedString;

		[SerializeField, FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
		public string FormerlyKnownsAsLocalizedString;

		private float _inactiveTime = 20f;
		private float _lastTimeShown;
		public float _depth;

		protected BoxCollider2D _collider;
		protected float _colliderLength = 0f;
		protected bool _isInCollider = false;

		void Start()
		{
			// Backdating the last show by the cooldown lets the first crossing show the text
			// straight away.
			_lastTimeShown = Time.time - _inactiveTime;
			_collider = GetComponent<BoxCollider2D>();
			_colliderLength = _collider.bounds.max.x - _collider.bounds.min.x;
		}

		private void OnTriggerEnter2D(Collider2D collider)
		{
			if (collider.CompareTag("Player"))
			{
				_isInCollider = true;
			}
		}

		private void OnTriggerExit2D(Collider2D collider)
		{
			// Player exit clears the flag only when depth is below 0.1, which happens when the
			// player leaves back through the side it entered.
			if (_depth < 0.1f && collider.CompareTag("Player"))
			{
				_isInCollider = false;
			}
		}

		private void OnTriggerStay2D(Collider2D collider)
		{
			if (_isInCollider)
			{
				if (DirectionFromRightToLeft)
				{
					// Depth is the fraction of the box already crossed. With a box from x 0 to 10
					// and the player at x 0.5, moving right to left gives (10 - 0.5) / 10 = 0.95,
					// which is above 0.9, so the text shows.
					_depth = (_collider.bounds.max.x - collider.transform.position.x) / _colliderLength;
				}
				else
				{
					_depth = (collider.transform.position.x - _collider.bounds.min.x) / _colliderLength;
				}

				if (_depth > 0.9f)
				{
					ShowText();
				}
			}
		}

		public void ShowText()
		{
			// Calls within 20 s of the last show are ignored, which keeps OnTriggerStay2D from
			// showing the message every frame.
			if (_lastTimeShown + _inactiveTime > Time.time)
            {
				return;
            }

			_lastTimeShown = Time.time;

			HUDController.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.PlaceMessage,
																	 Assets.SimpleLocalization.LocalizationManager.Localize(PastLocalizedString),
																	 "");
		}
	}
}
