using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// This class defines a prize chest that the player can break to retrieve loads of exciting stuff
	/// </summary>
	public class Chest : MonoBehaviour, Saveable
	{
		/// the crate's possible states
		public enum States { Closed, Open }

		/// the crate's current state
		public States State;
		/// <summary>
		/// DeckOpen and DeckClosed are always used without a null check, so both must be assigned.
		/// DeckOpenFront is optional.
		/// </summary>
		public GameObject DeckOpen;
		public GameObject DeckOpenFront;
		public GameObject DeckClosed;

		protected BonusOnHit _bonusOnHit;
		protected Animator _animator;
		protected SpriteRenderer _spriteRenderer;
		protected Collider2D _collider;
		protected BGHealth _health;

		/// <summary>
		/// On Start, we grab components and init our chest
		/// </summary>
		protected virtual void Start()
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
			_bonusOnHit = GetComponent<BonusOnHit>();
			_collider = GetComponent<Collider2D>();
			_health = GetComponent<BGHealth>();
            // Runs after the components are cached so the state setters can toggle them. A State
            // restored before Start is applied here.
            InitState();
		}

		public virtual void InitState()
		{
			if (State == States.Closed)
			{
				SetStateClosed();
			}
			else if (State == States.Open)
			{
				SetStateOpen();
			}
		}

		public virtual void SetStateClosed()
		{
			State = States.Closed;
			DeckOpen.SetActive(false);

			if (DeckOpenFront)
			{
				DeckOpenFront.SetActive(false);
            }

			DeckClosed.SetActive(true);

			if (_spriteRenderer)
			{
				// Closed draws in front at order 2; SetStateOpen moves it back to -1.
				_spriteRenderer.sortingOrder = 2;
			}

			if (_health)
			{
				_health.enabled = true;
			}
		}

		public virtual void SetStateOpen()
		{
			State = States.Open;
			DeckClosed.SetActive(false);
			DeckOpen.SetActive(true);
			if (DeckOpenFront)
			{
				DeckOpenFront.SetActive(true);
			}

			if (_spriteRenderer)
			{
				_spriteRenderer.sortingOrder = -1;
			}

			if (_collider)
			{
				// Opening turns off the collider and health, so an open chest can no longer be
				// hit.
				_collider.enabled = false;
			}

			if (_health)
			{
				_health.enabled = false;
			}
		}

		/// <summary>
		/// Opens the chest if it is still closed
		/// </summary>
		public virtual void Open()
		{
			// Only a closed chest opens, so the bonus pays out at most once.
			if (State == States.Closed)
			{
                // The state is switched before the bonus is hit, so a second Open call during the
                // payout does nothing.
                SetStateOpen();

				// hits the bonus chest is attached to, if anything
				if (_bonusOnHit)
				{
					_bonusOnHit.OnHit(true);
				}
			}

		}
		public virtual int GetState()
		{
			return (int)State;
		}

		public virtual void SetState(int state)
		{
			// Only stores the value. Decks and collider follow it when InitState runs.
			State = (States)state;
		}
	}
}
