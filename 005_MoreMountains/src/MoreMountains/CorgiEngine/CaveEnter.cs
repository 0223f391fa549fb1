using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{ 
    /// <summary>
    /// Trigger spanning a cave mouth. It reports the player's depth into it as a fraction of its
    /// width, 0 at the open edge and 1 at the far edge.
    /// </summary>
    public class CaveEnter : MonoBehaviour
    {
        public bool DirectionRightToLeft = true;
        protected DayNight _dayNight;
        protected float _depth;
        protected BoxCollider2D _collider;
        protected float _colliderLength;
        
        private void Start()
        {
            _dayNight = Singleton<BGLevelManager>.Instance.DayNightManager;
            
            _collider = GetComponent<BoxCollider2D>();
            // Measured once, so a later resize of the collider is not reflected in the depth.
            _colliderLength = _collider.bounds.max.x - _collider.bounds.min.x;
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            // we check that the object colliding with the cave entrance is really the player
            if (collider.CompareTag("Player"))
            {
                _dayNight.SetIsInCave(true);
            }
        }
        
        private void OnTriggerExit2D(Collider2D collider)
        {
            // we check that the object colliding with the cave entrance is really the player
            if (_depth < 0.1f && collider.CompareTag("Player"))
            {
                _dayNight.SetIsInCave(false);
            }
        }

        private void OnTriggerStay2D(Collider2D collider)
        {
            // Only the player staying in the trigger updates the
            // depth.
            if (_dayNight.IsInCave && collider.CompareTag("Player"))
            {
                if (DirectionRightToLeft)
                {
                    // Example: bounds 10 to 20 and player x of 18 give (20 - 18) / 10 = 0.2. The
                    // value is not clamped to 0..1.
                    _depth = (_collider.bounds.max.x - collider.transform.position.x) / _colliderLength;    
                }
                else
                {
                    _depth = (collider.transform.position.x - _collider.bounds.min.x) / _colliderLength;
                }
                
                _dayNight.CaveDepth = _depth;
            }
        }
    }
}
