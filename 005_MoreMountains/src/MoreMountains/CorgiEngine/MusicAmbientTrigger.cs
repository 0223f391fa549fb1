using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine

{
    /// <summary>
    /// Add this component to an object, it'll switch the music ambient depending on the side the player leaves it by
    /// </summary>
    public class MusicAmbientTrigger : MonoBehaviour
    {
        public string AmbientOnLeft = "";
        public string AmbientOnRight = "";
        public bool ActivateSwitchOnCollision;
        protected float _depth;
        protected BoxCollider2D _collider;
        protected float _colliderLength;
        
        
        
        private void Start()
        {
            _collider = GetComponent<BoxCollider2D>();
            // The width is cached once, so later resizing or moving of the collider is not
            // reflected.
            _colliderLength = _collider.bounds.max.x - _collider.bounds.min.x;
        }


        /// <summary>
        /// OnTriggerEnter2D we set the left ambient if switching on collision is enabled
        /// </summary>
        /// <param name="coll">Coll.</param>
        void OnTriggerEnter2D(Collider2D coll) {
            if (coll.CompareTag("Player"))
            {
                if (ActivateSwitchOnCollision)
                {

                    // Entering always applies the left ambient, from whichever side the player
                    // enters.
                    PersistentSingleton<SoundManager>.Instance.SetMusicAmbient(AmbientOnLeft);
                }
            }
        }
        
        void OnTriggerExit2D(Collider2D coll) {
            if (coll.CompareTag("Player"))
            {   
                // The player's x as a fraction of the width, from 0 at the left edge to 1 at the
                // right. Only the sign is used: bounds 10..14 with x 9.9 give −0.025, so left. Any
                // other exit, including upward or downward, gives right.
                _depth = (coll.transform.position.x - _collider.bounds.min.x) / _colliderLength;
                if (_depth < 0)
                {
                    
                    PersistentSingleton<SoundManager>.Instance.SetMusicAmbient(AmbientOnLeft);
                }
                else
                {
                    PersistentSingleton<SoundManager>.Instance.SetMusicAmbient(AmbientOnRight);
                }

            }
        }
    }
}
