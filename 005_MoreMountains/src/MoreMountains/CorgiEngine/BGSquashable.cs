/*
 * Each physics step, this checks whether the character is pinched between two colliders and
 * damages it if so. Sideways, both walls must be present and at least one must be closing in: the
 * left one moving right or the right one moving left. Vertically, a ceiling and a floor must be
 * present, with the ceiling moving down or the floor moving up. Motion is read from a MovingSpeed
 * on the collider or its parent. Crushing colliders that carry one are added to the controller's
 * ignored list before damage is dealt.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Add this class to a character and it'll get "squashed" if it gets crushed between two moving objects.
	/// </summary>
	public class BGSquashable : MonoBehaviour
	{
		/// private stuff
		protected BGCorgiController _corgiController;
		protected BGCharacter _character;
		protected BGHealth _health;

		/// <summary>
		/// On start, we grab our components
		/// </summary>
		public void Start()
		{
			// FixedUpdate uses these without null checks, so BGCorgiController and BGHealth must
			// sit on this same object.
			_corgiController = this.gameObject.GetComponent<BGCorgiController>();	
			_character=this.gameObject.GetComponent<BGCharacter>();
			_health=this.gameObject.GetComponent<BGHealth>();
		}

		/// <summary>
		/// Every frame we do our squash checks, if needed
		/// </summary>
		public void FixedUpdate()
		{
			bool shouldSquash=false;
			if ((_corgiController.CurrentWallLeft!=null) && (_corgiController.CurrentWallRight!=null))
			{
				MovingSpeed leftMovingSpeed = _corgiController.CurrentWallLeft.GetComponent<MovingSpeed>();
				// The speed component may sit on the wall's parent, so fall back to it when the
				// wall itself has none.
				if ((leftMovingSpeed == null) && (_corgiController.CurrentWallLeft.transform.parent != null))
				{
					leftMovingSpeed = _corgiController.CurrentWallLeft.transform.parent.GetComponent<MovingSpeed>();
				}

				MovingSpeed rightMovingSpeed = _corgiController.CurrentWallRight.GetComponent<MovingSpeed>();
				if ((rightMovingSpeed == null) && (_corgiController.CurrentWallRight.transform.parent != null))
				{
					rightMovingSpeed = _corgiController.CurrentWallRight.transform.parent.GetComponent<MovingSpeed>();
				}
				
				// Example: a left wall at x speed 2 squashes even if the right wall is static,
				// while a left wall at -2 with no right MovingSpeed does not.
				if ((leftMovingSpeed !=null && leftMovingSpeed.CurrentSpeed.x>0) ||
				    (rightMovingSpeed !=null && rightMovingSpeed.CurrentSpeed.x<0))
				{ 
					// Only walls with a MovingSpeed are ignored, so a static opposite wall keeps
					// blocking.
					if (leftMovingSpeed!=null)
					{
						_corgiController.AddIgnoredCollider(_corgiController.CurrentWallLeft.GetComponent<Collider2D>());
					}

					if (rightMovingSpeed!=null)
					{
						_corgiController.AddIgnoredCollider(_corgiController.CurrentWallRight.GetComponent<Collider2D>());
					}
					shouldSquash=true;
				}	
			}
			
			if ((_corgiController.CurrentWallAbove!=null) && (_corgiController.StandingOn!=null))
			{
				MovingSpeed aboveMovingSpeed = _corgiController.CurrentWallAbove.GetComponent<MovingSpeed>();
				if ((aboveMovingSpeed == null) && (_corgiController.CurrentWallAbove.transform.parent != null))
				{
					aboveMovingSpeed = _corgiController.CurrentWallAbove.transform.parent.GetComponent<MovingSpeed>();
				}

				MovingSpeed belowMovingSpeed = _corgiController.StandingOn.GetComponent<MovingSpeed>();
				if ((belowMovingSpeed == null) && (_corgiController.StandingOn.transform.parent != null))
				{
					belowMovingSpeed = _corgiController.StandingOn.transform.parent.GetComponent<MovingSpeed>();
				}
				
				// The two vertical checks are separate, so both colliders can be ignored in the
				// same step.
				if ((aboveMovingSpeed!=null) && (aboveMovingSpeed.CurrentSpeed.y<0))
				{
					_corgiController.AddIgnoredCollider(_corgiController.CurrentWallAbove.GetComponent<Collider2D>());
					shouldSquash=true;
				}
				if ((belowMovingSpeed!=null) && (belowMovingSpeed.CurrentSpeed.y>0))
				{
					_corgiController.AddIgnoredCollider(_corgiController.StandingOn.GetComponent<Collider2D>());
					shouldSquash=true;
				}		
				
			}
			
            if (shouldSquash)
            {
                // Deals 1 damage in every step where any crush was found.
                _health.Damage(1, this.gameObject, DamageTypes.OnRescuePoint, true);
            }
        }
    }
}
