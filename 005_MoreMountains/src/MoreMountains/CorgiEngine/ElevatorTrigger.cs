using UnityEngine;
using MoreMountains.Tools;
using DG.Tweening;

namespace MoreMountains.CorgiEngine
{
    public class ElevatorTrigger : InteractableItem
    {
        public GameObject ElevatorCabine;
        public bool IsBottomStation = true;
        protected Animator _animator;

        protected Collider2D _elevatorCollider;

        /// <summary>
        /// Uses the cabin's EdgeCollider2D, or its BoxCollider2D when it has none. The cabin needs
        /// one of them.
        /// </summary>
        public override void Initialization()
        {
            base.Initialization();
            _animator = GetComponent<Animator>();
            _elevatorCollider = ElevatorCabine.GetComponent<EdgeCollider2D>();

            if (_elevatorCollider == null)
            {
                _elevatorCollider = ElevatorCabine.GetComponent<BoxCollider2D>();
            }
        }

        /// <summary>
        /// When the player "interacts" with it, is it in the good "zone" ? (the elevator is goind up for example and the thrigger is the "on" one
        /// </summary>
        public override void TriggerButtonAction()
        {
            // Button actions only go through when the cabin is away from this station.
            if(CanActivateElevator())
            {
                base.TriggerButtonAction();
            }
        }

        public override void CallEventOnTriggerButtonAction()
        {
            base.CallEventOnTriggerButtonAction();

            TurnOn();
        }

        /// <summary>
        /// The prompt is hidden whenever the elevator cannot be called from here.
        /// </summary>
        public override bool CanShowPrompt()
        {
            if (!CanActivateElevator())
            {
                return false;
            }

            return base.CanShowPrompt();
        }

        protected bool CanActivateElevator()
        {
            // Tops are compared by default; a bottom station uses the cabin's bottom instead.
            float elevatorColliderYmax = _elevatorCollider.bounds.max.y;
            float triggerColliderYmax = _collider.bounds.max.y;

            if (IsBottomStation)
            {
                elevatorColliderYmax = _elevatorCollider.bounds.min.y;
            }
            else
            {
                // Example: a trigger top of 2.0 is compared as 1.95.
                triggerColliderYmax -= 0.05f; //arbitrary padding as the top collider is already to high -_-
            }

            // 1 - this is a bottom station, the bottom of the elevator has to be lower
            // 2 - this is a top station, the top of the elevator has to be higher
            return ((IsBottomStation && elevatorColliderYmax > triggerColliderYmax) || (!IsBottomStation && elevatorColliderYmax < triggerColliderYmax));
        }

        protected void TurnOn()
        {
            if (_animator)
            {
                _animator.ResetTrigger("Off");
                _animator.SetTrigger("TurnOn");
                // The lamp goes back to Off 0.5 s later.
                Invoke("TurnOff", 0.5f);
            }
        }

        protected void TurnOff()
        {
            if (_animator)
            {
                _animator.ResetTrigger("TurnOn");
                _animator.SetTrigger("Off");
            }
        }
    }
}
