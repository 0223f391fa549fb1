/*
 * Detects a dash through one of a pair of triggers and turns the shared DashActivator on once both
 * triggers have been dashed through close together. Each trigger flags itself for 0.15 seconds
 * when the first player enters it while dashing. The entry that finds both flags set clears them
 * and calls TurnOn. Each instance reads the flags of the left and right triggers it references.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    public class DashActivatorTrigger : MonoBehaviour 
    {   

        public bool IsThisLeftCollider;
        public Collider2D LeftCollider;
        public Collider2D RightCollider;
        public LayerMask TargetLayerMask;
        public DashActivator Activator;

        [ReadOnly]
        public bool _isColliderDashed;

        protected BGCorgiController _controller;

        protected DashActivatorTrigger _leftDashActivator;
        protected DashActivatorTrigger _rightDashActivator;

        public void Awake()
        {
            _controller = LevelManager.Instance.Players[0].GetComponent<BGCorgiController>();

            // LeftCollider and RightCollider must each carry a DashActivatorTrigger, whose flag
            // this one reads.
            _leftDashActivator = LeftCollider.gameObject.GetComponent<DashActivatorTrigger>();
            _rightDashActivator = RightCollider.gameObject.GetComponent<DashActivatorTrigger>();
        }

        /// <summary>
        /// When something collides with the trigger, we check whether it's the player dashing,
        /// and turn the activator on once both sides have been dashed through
        /// </summary>
        /// <param name="collider">Something colliding with the trigger.</param>
        protected void OnTriggerEnter2D(Collider2D collider)
        {
            if (!MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
            {
                return;
            }

            if (collider
                && (collider.GetComponent<Character>()==LevelManager.Instance.Players[0])
                && LevelManager.Instance.Players[0].MovementState.CurrentState == CorgiEngine.CharacterStates.MovementStates.Dashing)
            {
                _isColliderDashed = true;
                // Example: if the left trigger is entered at 0.00 s and the right at 0.10 s, the
                // left flag is still set and the activator turns on; at 0.20 s the left flag would
                // already be cleared.
                Invoke("AutoTurnOff", 0.15f);

                if (_leftDashActivator._isColliderDashed && _rightDashActivator._isColliderDashed)
                {
                    TurnOnCustomEvent();
                }
            }
        }

        protected void AutoTurnOff()
        {
            _isColliderDashed = false;
        }

        protected void TurnOnCustomEvent()
        {
            // Clearing both flags stops a further entry within the same window from counting the
            // same dash again.
            _leftDashActivator._isColliderDashed = false;
            _rightDashActivator._isColliderDashed = false;
            Activator.TurnOn();
        }
    }
}
