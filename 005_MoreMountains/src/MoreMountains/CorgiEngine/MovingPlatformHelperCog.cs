/*
 * Drives a cog's rotation animation from how its parent moves in world space. Start caches the
 * Animator and records the parent's position, and each Update compares the parent's current
 * position with the one from the previous frame. No movement sets Off, an increase in x or y sets
 * RotateForward, and otherwise a decrease sets RotateBackward. Each branch first clears all three
 * bools, so only one is ever set.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A class describing a MovingPlatformHelperCog
    /// </summary>
    public class MovingPlatformHelperCog : MonoBehaviour
    {
        protected Animator _animator;

        /// <summary>
        /// Positions are stored as Vector2, so the parent's z is ignored.
        /// </summary>
        protected Vector2 _parentPosition;
        protected Vector2 _prevParentPosition;
        /// <summary>
        /// Gets the animator and stores the parent's starting position
        /// </summary>
        protected virtual void Start()
        {
            _animator = GetComponent<Animator>();
            if (_animator != null)
            {
                InitializeAnimatorParameters();
            }

            _prevParentPosition = transform.parent.transform.position;
        }
        
        /// <summary>
        /// Initializes the animator parameters.
        /// </summary>
        protected virtual void InitializeAnimatorParameters()
        {
                MMAnimator.UpdateAnimatorBool(_animator, "RotateForward", false);
                MMAnimator.UpdateAnimatorBool(_animator, "RotateBackward", false);
                MMAnimator.UpdateAnimatorBool(_animator, "Off", false);
        }
        
        /// <summary>
        /// Every frame, sets the cog's rotation animation from the parent's movement
        /// </summary>
        protected virtual void Update()
        {
            _parentPosition = transform.parent.transform.position;
            // Unity's Vector2 equality allows a very small tolerance, so tiny movements count as
            // standing still.
            if (_prevParentPosition == _parentPosition)
            {
                InitializeAnimatorParameters();
                MMAnimator.UpdateAnimatorBool(_animator, "Off", true);
            } 
            else
            {
                // An increase on either axis wins. For example, moving right and down at once (x
                // up, y down) still plays RotateForward.
                if (_prevParentPosition.x < _parentPosition.x || _prevParentPosition.y < _parentPosition.y)
                {
                    InitializeAnimatorParameters();
                    MMAnimator.UpdateAnimatorBool(_animator, "RotateForward", true);
                }
                else if (_prevParentPosition.x > _parentPosition.x || _prevParentPosition.y > _parentPosition.y)
                {   
                    InitializeAnimatorParameters();
                    MMAnimator.UpdateAnimatorBool(_animator, "RotateBackward", true);
                }

            }
            // Stored every frame, so the comparison is always made against the previous frame
            // only.
            _prevParentPosition = _parentPosition;
        }
    }
}
