/*
 * Change(IsFuture) picks FutureState or PastState and applies it. It sets the matching sprite and
 * re-activates every object in EnabledWhenNew. For Damaged or Ruined it then deactivates that
 * state's array, and it invokes the UnityEvent for the state.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
	public class TimeObject : TimeObjectBasic
	{
		public enum ActivateStates { New, Damaged, Ruined };
		public ActivateStates PastState;
		public ActivateStates FutureState;
		public Sprite New;
		public Sprite Damaged;
		public Sprite Ruined;
		public GameObject[] EnabledWhenNew;
		public GameObject[] DisabledWhenDamaged;
		public GameObject[] DisabledWhenRuined;
		public UnityEvent EventOnNew;
		public UnityEvent EventOnDamaged;
		public UnityEvent EventOnRuined;

		/// <summary>
		/// Cached in Start; Change skips the sprite swap when there is no SpriteRenderer.
		/// </summary>
		protected SpriteRenderer _spriteRenderer;

		protected void Start()
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}

		public override void Change(bool IsFuture)
		{
			if (_spriteRenderer)
				_spriteRenderer.sprite = GetSpriteByState(IsFuture);

			DisableByState(IsFuture);
		}

		private Sprite GetSpriteByState(bool IsFuture)
		{
			var state = PastState;

			if (IsFuture)
				state = FutureState;

			switch (state)
			{
				case ActivateStates.New:
					return New;
				case ActivateStates.Damaged:
					return Damaged;
				case ActivateStates.Ruined:
					return Ruined;
				default:
					// Any value outside the three named states falls back to the New sprite.
					return New;
			}
		}

		private void DisableByState(bool IsFuture)
		{
			GameObject[] disabledOjects = null;
			var state = PastState;

			if (IsFuture)
				state = FutureState;

			switch (state)
			{
				case ActivateStates.New:
					EventOnNew?.Invoke();
					break;
				case ActivateStates.Damaged:
					disabledOjects = DisabledWhenDamaged;
					EventOnDamaged?.Invoke();
					break;
				case ActivateStates.Ruined:
					disabledOjects = DisabledWhenRuined;
					EventOnRuined?.Invoke();
					break;
			}

			// EnabledWhenNew is re-activated in every state before anything is disabled. An object
			// listed there and in DisabledWhenDamaged therefore ends up inactive when Damaged.
			for (var i = 0; i < EnabledWhenNew.Length; i++)
			{
				if (EnabledWhenNew[i])
				{
					EnabledWhenNew[i].SetActive(true);
				}
			}

			// disabledOjects is assigned only in the Damaged and Ruined cases, and only those
			// cases reach this loop.
			if (Equals(state, ActivateStates.New) == false)
			{
				for (var i = 0; i < disabledOjects.Length; i++)
				{
					if (disabledOjects[i])
					{
						disabledOjects[i].SetActive(false);
					}
				}
			}
		}
	}
}
