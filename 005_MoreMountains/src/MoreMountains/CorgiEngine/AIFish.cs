namespace MoreMountains.CorgiEngine
{
	using UnityEngine;

	/// <summary>
	/// The fish moves along its path with gravity off. Gravity is on only while path movement is
	/// paused for a leap.
	/// </summary>
	public class AIFish : MonoBehaviour 
	{
        protected float _yOffset = 0.14f;
        public GameObject StompCollider;

		protected BGCharacter _character;
		protected BGCorgiController _controller;
		protected BGCharacterJump _characterJump;
		protected BGPathMovement _pathMovement;

		/// <summary>
		/// On awake, we grab our components
		/// </summary>
		protected void Awake()
		{
			_character = GetComponent<BGCharacter>();
			_controller = GetComponent<BGCorgiController>();
			_characterJump = GetComponent<BGCharacterJump>();
			_pathMovement = GetComponent<BGPathMovement>();
		}

		/// <summary>
		/// When enabled, we turn gravity off and resume movement along the path
		/// </summary>
		protected void OnEnable()
		{
			_controller.GravityActive(false);
			ContinueWithMovement();
		}

		/// <summary>
		/// Every frame, if the fish is grounded, we restore movement
		/// </summary>
		protected void Update()
		{
			// Landing ends the leap on any grounded frame: vertical force is cleared and path
			// movement resumes.
			if (_controller.State.IsGrounded)
			{
				ContinueWithMovement();
			}
		}

		/// <summary>
		/// When jumping, we prevent movement, toggle gravity to on and make the fish jump
		/// </summary>
		public void Jump()
		{
			// Turning movement off switches gravity on, and it must happen before JumpStart so the
			// leap arcs back down.
			SetMovement(false);
			_characterJump.JumpStart();
		}

		/// <summary>
		/// On Continue with movement, we start moving again
		/// </summary>
		protected void ContinueWithMovement()
		{
			if (_character!=null && _controller!=null && _character.MovementState!=null)
			{	
				_character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);
				_controller.SetVerticalForce(0);		
				SetMovement(true);
			}
		}

		/// <summary>
		/// Toggles movement and gravity
		/// </summary>
		/// <param name="value"></param>
		public void SetMovement(bool value)
		{
			// Path movement and gravity are always set to opposite states.
			_pathMovement.SetMovementAuthorization(value);
			_controller.GravityActive(!value);
		}

        public void EnableStompable()
        {
            StompCollider.SetActive(true);
        }

        public void DisableStompable()
        {
            StompCollider.SetActive(false);
        }
    }
}
