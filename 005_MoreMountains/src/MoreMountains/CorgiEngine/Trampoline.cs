using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// An instance of this class is supposed to control our Trampoline instances.
	/// </summary>
	public class Trampoline : MonoBehaviour
	{
		public float JumpPlatformBoost = 40f;
		public bool IsOnCeiling;

		// Sounds
		[Space(10)]
		[Header("Sounds")]
		public string BounceSfxName;

		protected EdgeCollider2D _collider;
		protected Animator _animator;
		protected BGCorgiController _playerController;
		protected float _ceilingJump;

		/// <summary>
		/// On Start(), we get our edge collider and animator.
		/// </summary>
		public void Start()
		{
			_collider = gameObject.GetComponent<EdgeCollider2D>();
			_animator = gameObject.GetComponent<Animator>();            
			SetSize();
		}

		/// <summary>
		/// When something goes through the trigger, we boost it
		/// </summary>
		/// <param name="collider"></param>
		protected void OnTriggerEnter2D(Collider2D collider)
		{
			if (collider.tag != "Player")
			{
				return;
			}

			_playerController = collider.GetComponent<BGCorgiController>();

			if (_playerController == null)
			{
				return;
			}
		

			// +1 pushes up from a floor trampoline, -1 pushes down from a ceiling one.
			_ceilingJump = 1f;
			if (IsOnCeiling)
				_ceilingJump = -1f;

			if (!IsOnCeiling)
			{
				//! This prevents the player from boosting when it is touching the side of the platform
				//! 0.01f element in next line is meant to prevent the check from giving false negatives due to calculation error.
				if (collider.bounds.min.y + 0.01f < _collider.bounds.max.y)
				{
					return;
				}
			}

			// if the player is meant to land on the top, we check if it is indeed coming from the top
			if(!IsOnCeiling && _playerController.Speed.y >= 0)
			{
				return;
			}
            
            
            // Clears stale triggers so a queued Idle or earlier Jump cannot fire after this Jump.
            ResetAnimationTriggers();

			_animator.SetTrigger("Jump");
		}

		protected void TramplineJump()
		{
			// Uses the controller cached by the last player entry, even if the boost checks
			// rejected that entry.
			if(_playerController)
			{
				// Speed from v = sqrt(2gh) with JumpPlatformBoost as height; gravity is negative,
				// hence the minus. E.g. boost 40, gravity -30: sqrt(2400) ≈ 49.
				_playerController.SetVerticalForce(_ceilingJump * Mathf.Sqrt(2f * JumpPlatformBoost * -_playerController.Parameters.Gravity));
				SoundManager.Instance.PlaySound(BounceSfxName, this.gameObject);
			}
		}

		/// <summary>
		/// On Validate, sets the size and orientation
		/// </summary>
		protected void OnValidate()
		{
			SetSize();
		}

		/// <summary>
		/// Called on Start and Validate to set the gameobject's size and rotation.
		/// </summary>
		protected void SetSize()
		{
			SpriteRenderer gmrend = gameObject.GetComponent<SpriteRenderer>();
			EdgeCollider2D gmcol = gameObject.GetComponent<EdgeCollider2D>();

			Vector2 v = gmcol.offset;
			if (IsOnCeiling)
			{
				gmrend.flipY = true;
				// The collider offset follows the sprite flip: negative y on the ceiling, positive
				// on the floor, whatever sign it had.
				v.y = -Mathf.Abs(v.y);
			}
			else
			{
				gmrend.flipY = false;
				v.y =  Mathf.Abs(v.y);
			}
			gmcol.offset = v;
		}

		protected void ResetAnimationTriggers()
		{
			_animator.ResetTrigger("Idle");
			_animator.ResetTrigger("Jump");
		}
	}
}
