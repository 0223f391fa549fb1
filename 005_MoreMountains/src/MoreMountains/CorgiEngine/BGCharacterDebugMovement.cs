/*
 * Adds a debug free-flight mode entered by pressing the debug moving button. StartDebugMoving
 * resets jumps and sets the DebugMoving state and the ControlledMovement condition. It also zeroes
 * forces and turns off gravity and collisions. While in that state, each ProcessAbility sets
 * horizontal and vertical forces straight from input times MovingSpeed. It also keeps the fall
 * altitude at the current height. The file's code has no step that turns collisions or gravity
 * back on. Climb lets other code supply the vertical input used here.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	public class BGCharacterDebugMovement : CharacterAbility
	{
        #region Parameters

        /// <summary>
        /// Scales input into force. Example: a horizontal input of 0.5 with MovingSpeed 1 gives a
        /// horizontal force of 0.5.
        /// </summary>
        public float MovingSpeed = 1f;

        protected BGCharacterJump _characterJump;
		
		#endregion
		
		#region Initialization

		protected override void Initialization()
		{
			base.Initialization();

            _characterJump = GetComponent<BGCharacterJump>();
        }

        #endregion
		
		#region Debug Moving

		protected override void HandleInput()
		{
			if (_inputManager.DebugMovingButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
			{
                StartDebugMoving();
            }
		}

        public override void ProcessAbility()
        {
            base.ProcessAbility();
            HandleDebugMoving();
        }

        protected void StartDebugMoving()
		{
            if (_characterJump)
            {
                // Jump count is reset when entering debug movement.
                _characterJump.ResetNumberOfJumps();
            }

            _character.ChangeState(CharacterStates.MovementStates.DebugMoving);
            _condition.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
            _controller.SetHorizontalForce(0f);
            _controller.SetVerticalForce(0f);
            _controller.GravityActive(false);
            _controller.CollisionsOff();
        }

        protected void HandleDebugMoving()
        {
            // ControlledMovement is accepted because StartDebugMoving sets that condition itself.
            if (!AbilityPermitted
                || (_condition.CurrentState != CharacterStates.CharacterConditions.Normal
                    && _condition.CurrentState != CharacterStates.CharacterConditions.ControlledMovement))
            {
                return;
            }

            // If the input manager is null, we do nothing
            if (_inputManager == null)
                return;


            if (_movement.CurrentState == CharacterStates.MovementStates.DebugMoving)
            {
                Moving();

                // Turns the character to face left when horizontal input passes the negative
                // threshold while it faces right.
                if ((_horizontalInput < -_inputManager.Threshold.x) && _character.IsFacingRight)
                {
                    _character.Flip();
                }
            }
        }

        protected void Moving()
        {
            // Gravity is switched off again every step, so another ability turning it on does not
            // last while debug moving.
            _controller.GravityActive(false);
            _controller.SetHorizontalForce(_horizontalInput * MovingSpeed);
            _controller.SetVerticalForce(_verticalInput * MovingSpeed);
            // Resetting the fall altitude to the current height each step means any fall is
            // measured from where debug movement stops.
            _controller.ResetFallAltitude(_controller.gameObject.transform.position.y);
        }

        /// <summary>
        /// Sets the vertical input used while debug moving.
        /// </summary>
        public void Climb(float verticalInput)
        {
            _verticalInput = verticalInput;
        }

        #endregion
    }
}
