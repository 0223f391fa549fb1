using UnityEngine;
using UnityEngine.Events;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Add this component to a weapon (or have your weapons subclass this class) and for 
    /// the weapon to be able to aim where the character is aiming.
    /// </summary>
    public class BGWeaponAim : WeaponAim
    {
        public float TimeToStartAim = 1f;
        protected float _timer = 0f;     
        protected float angle = 0f;
        protected bool isGoingUp = true;
        public float Speed = 2f;
        /// <summary>
        /// The angle is recomputed only when both aim and direction are non-zero. A zero aim resets
        /// the weapon to no rotation.
        /// </summary>
        protected override void DetermineWeaponRotation()
        {
            if (_currentAim != Vector3.zero)
            {
                if (_direction != Vector3.zero)
                {
                    CurrentAngle = Mathf.Atan2(_currentAim.y, _currentAim.x) * Mathf.Rad2Deg;

                    if ((RotationMode == RotationModes.Strict4Directions) || (RotationMode == RotationModes.Strict8Directions))
                    {
                        CurrentAngle = MMMaths.RoundToClosest(CurrentAngle, _possibleAngleValues);
                    }

                    CurrentAngle += _additionalAngle;

                    // Facing left, the angle is clamped to the range from -MaximumAngle to
                    // -MinimumAngle instead of MinimumAngle to MaximumAngle.
                    if (_weapon.Owner.IsFacingRight)
                    {
                        CurrentAngle = Mathf.Clamp(CurrentAngle, MinimumAngle, MaximumAngle);
                    }
                    else
                    {
                        CurrentAngle = Mathf.Clamp(CurrentAngle, -MaximumAngle, -MinimumAngle);
                    }

                    _lookRotation = Quaternion.Euler(CurrentAngle * Vector3.forward);
                    RotateWeapon(_lookRotation);
                }
            }
            else
            {
                CurrentAngle = 0;
                RotateWeapon(Quaternion.identity);
            }
            MMDebug.DebugDrawArrow(this.transform.position, _currentAim.normalized, Color.yellow);
        }
        
        /// <summary>
        /// Replaces the base Update without calling it. It only counts the timer down, below zero
        /// once TimeToStartAim has passed.
        /// </summary>
        protected override void Update()
        {
            _timer -= Time.deltaTime;
        }

        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is added or
        /// reset.
        /// </summary>
        public virtual void Reset()
        {
            WeaponRotationSpeed = 0;
            isGoingUp = true;
            angle = 0;
        }

        /// <summary>
        /// Left empty so the base LateUpdate does not run.
        /// </summary>
        protected override void LateUpdate() { }

        public virtual void ResetTimerToAim()
        {
            _timer = TimeToStartAim;
        }
    }
}
