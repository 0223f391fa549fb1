/*
 * A pressure-plate button whose first child slides along a path while anything in the target layer
 * rests on it. Trigger enter and exit keep a count of overlapping colliders. FixedUpdate turns
 * that count into TurnOn or TurnOff on each physics step. Turning on sets the child's path
 * direction to 1, and turning off sets it to -1. Both happen through the base class event methods.
 * Awake expects the first child to carry a Collider2D and a BGPathMovement.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{ 
    public class ButtonFloorWeight : ButtonInteractable 
    {
        protected GameObject _movingPart;
        protected Collider2D _collider;
        protected BGPathMovement _moving;
        [ReadOnly] public bool _isColliding = false;
        /// <summary>
        /// Number of target-layer colliders currently overlapping the trigger. Enter adds one and
        /// exit removes one. FixedUpdate reads it to decide when the plate is released.
        /// </summary>
        private int _collidingObjectsCounter = 0;
        
        public override void Awake()
        {
            base.Awake();
            _movingPart = transform.GetChild(0).gameObject;
            _collider = _movingPart.GetComponent<Collider2D>();
            _moving = _movingPart.GetComponent<BGPathMovement>();
        }

        public override void InitStateOn()
        {
            base.InitStateOn();

            _isColliding = true;
            
            // Snaps the moving part to x 0 and to the y of the second path element. A restored On
            // state then shows the plate already pressed without running the path.
            _movingPart.transform.localPosition = new Vector2(0, _moving.PathElements[1].PathElementPosition.y);
            
            // Raises the end-reached event by hand, because the path never actually travelled to
            // its end here.
            _moving.EventOnEndReached.Invoke();
        }

        public virtual void FixedUpdate()
        {
            // Checked only while a collision is flagged. When the count is back at zero, the flag
            // clears and TurnOff runs once. Otherwise TurnOn is repeated every step, and base
            // TurnOn ignores the repeat unless CheckOnStayInTrigger is set.
            if (_isColliding)
            {
                if (_collidingObjectsCounter == 0)
                {
                    _isColliding = false;
                    TurnOff();
                }
                else
                {
                    TurnOn();    
                }
            }
        } 

        public override void InvokeEventOn()
        {
            // Moves the plate forward only while the colliding flag is still set, so an On call
            // that arrives after release does nothing.
            if (EventOnOn != null && _isColliding)
            {
                base.InvokeEventOn();

                _moving.SetDirection(1);
                _moving.AuthorizeMovement();
            }
        }

        public override void InvokeEventOff()
        {
            base.InvokeEventOff();
            
            _moving.SetDirection(-1);
            _moving.AuthorizeMovement();
        }
        
        protected override void OnTriggerEnter2D(Collider2D collider)
        {
            // if the object is not the Player, we do nothing and exit.
            if (!MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
            {
                return;
            }

            // Unlike the base class, entering does not turn the button on directly; it only flags
            // the collision for FixedUpdate.
            _collidingObjectsCounter++;
            _isColliding = true;
        }

        protected override void OnTriggerStay2D(Collider2D collider)
        {
            // if the object is not the Player, we do nothing and exit.
            if (!CheckOnStayInTrigger)
            {
                return;
            }
            if (!MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
            {
                return;
            }
            // We return nothing if the gameObject's tag isn't in the mask
            if (TargetLayerTag != "" && (collider.tag != TargetLayerTag))
            {
                return;
            }

            // Ignores the player, or a collider parented to the player, when the player's pivot is
            // below the button's. For example, player y 2 minus button y 3 gives -1, so the method
            // returns and the plate stays unpressed.
            if (collider.gameObject == LevelManager.Instance.Players[0].gameObject ||
                (collider.gameObject.transform.parent != null &&
                 collider.gameObject.transform.parent.gameObject == LevelManager.Instance.Players[0].gameObject))
            {
                if (LevelManager.Instance.Players[0].gameObject.transform.position.y - gameObject.transform.position.y < 0)
                {
                    return;
                }    
            }
            
            _colliderOnTrigger = collider;
            TurnOn();
        }

        protected override void OnTriggerExit2D(Collider2D collider)
        {
            // if the object is not the Player, we do nothing and exit.
            if (!MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
            {
                return;
            }
            _collidingObjectsCounter--;
        }
    }
}
