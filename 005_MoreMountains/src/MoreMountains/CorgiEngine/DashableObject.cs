/*
 * Makes a door that opens while the first player dashes into it and closes after they leave.
 * Entering or staying in the trigger while dashing, with the state Off, records that the player is
 * inside, sets the animator's CollidingFromRight from the player's side and disables DoorCollider.
 * Update then calls TurnOn and marks the door as opening; once the player has left and the state
 * is On, it calls TurnOff. _isOpening blocks the trigger checks until TurnOff in Update or
 * TurnOffCustomEvent clears it.
 */
using UnityEngine;
using DG.Tweening;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
    public class DashableObject : ButtonInteractable
    {
        /// <summary>
        /// Solid collider that blocks the player; it is disabled while the door is open and
        /// re-enabled by TurnOffCustomEvent.
        /// </summary>
        public Collider2D DoorCollider;

        /// <summary>
        /// Set only by trigger callbacks from the first player, and read by Update to decide when
        /// to open and close.
        /// </summary>
        protected bool _isInTrigger;
        protected bool _isOpeningFromRight;
        protected bool _isOpening;

        // When the collision happens
        protected override void OnTriggerEnter2D(Collider2D collider)
        {
            if (!MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
            {
                return;
            }

            if (_isOpening)
            {
                return;
            }

            if (collider
                    && (collider.GetComponent<Character>() == LevelManager.Instance.Players[0])
                    && LevelManager.Instance.Players[0].MovementState.CurrentState == CorgiEngine.CharacterStates.MovementStates.Dashing
                    && State.CurrentState == States.Off)
            {
                _isInTrigger = true;
                _isOpeningFromRight = false;

                // Example: with the door at x 2 and the player at x 3, the player hits from the
                // right and this is true; with the player at x 1 it stays false.
                if(this.gameObject.transform.position.x < collider.transform.position.x)
                {
                    _isOpeningFromRight = true;
                }

                _animator.SetBool("CollidingFromRight", _isOpeningFromRight);
                TurnOnCustomEvent();
            }
        }

        /// <summary>
        /// Repeats the entry check on every physics step, so a player who starts dashing while
        /// already inside still opens the door.
        /// </summary>
        protected override void OnTriggerStay2D(Collider2D collider)
        {
            if (!MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
            {
                return;
            }

            if (_isOpening)
            {
                return;
            }

            if (collider
                    && (collider.GetComponent<Character>() == LevelManager.Instance.Players[0])
                    && LevelManager.Instance.Players[0].MovementState.CurrentState == CorgiEngine.CharacterStates.MovementStates.Dashing
                    && State.CurrentState == States.Off)
            {
                _isInTrigger = true;
                _isOpeningFromRight = false;

                if (this.gameObject.transform.position.x < collider.transform.position.x)
                {
                    _isOpeningFromRight = true;
                }

                _animator.SetBool("CollidingFromRight", _isOpeningFromRight);
                TurnOnCustomEvent();
            }
        }

        // When the collider is exit
        protected override void OnTriggerExit2D(Collider2D collider)
        {
            if (!MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
            {
                return;
            }

            // Any collider on the target layers passes the mask check, but only the first player
            // clears _isInTrigger.
            if (collider
                    && (collider.GetComponent<Character>() == LevelManager.Instance.Players[0]))
                {
                    _isInTrigger = false;
                }
        }

        protected override void Update()
        {
            // Opening is decided here, not in the triggers, so it waits for a frame in which the
            // player is still inside and still dashing.
            if (_isInTrigger && LevelManager.Instance.Players[0].MovementState.CurrentState == CorgiEngine.CharacterStates.MovementStates.Dashing
                && State.CurrentState == States.Off)
            {
                TurnOn();
                _isOpening = true;
                TurnOnCustomEvent();
            }
            else if (!_isInTrigger && State.CurrentState == States.On)
            {
                TurnOff();
                _isOpening = false;
            }

            // The base Update runs after this frame's open or close decision.
            base.Update();
        }

        // What to do when the object is turned on
        public override void TurnOnCustomEvent()
        {
            DoorCollider.enabled = false;
        }

        // What to do when the object is turned off
        public override void TurnOffCustomEvent()
        {
            DoorCollider.enabled = true;
            _isOpening = false;
        }
    }
}
