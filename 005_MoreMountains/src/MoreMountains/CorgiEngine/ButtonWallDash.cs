/*
 * A button that starts its moving part along a path when the first player's character touches it
 * while dashing. Restart puts that part back and turns its BoxCollider2D on again, because
 * ButtonFloorMovingPart disables its collider when it reaches its end.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{ 
    public class ButtonWallDash : ButtonInteractable 
    {
        public GameObject MovingPart;
        protected BGPathMovement _pathMovement;
        
        public override void Awake()
        {
            // Reads MovingPart before base.Awake runs, so the field must already be assigned.
            _pathMovement = MovingPart.GetComponent<BGPathMovement>();
            
            base.Awake();
        }
        
        protected override void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.transform.parent != null && 
                collider.transform.parent.GetComponent<Character>() &&
                collider.transform.parent.GetComponent<Character>() == LevelManager.Instance.Players[0] && 
                collider.transform.parent.GetComponent<Character>().MovementState.CurrentState == CharacterStates.MovementStates.Dashing)
            {
               _pathMovement.AuthorizeMovement();
            }
        }

        public void Restart()
        {
            MovingPart.GetComponent<ButtonFloorMovingPart>().Restart(); 
            MovingPart.GetComponent<BoxCollider2D>().enabled = true;
        }
    }
}
