/*
 * Switches the SoundManager's music state and tension and plays a sound as the player passes
 * through a trigger. Entering applies the left (bottom) settings only when
 * ActivateSwitchOnCollision is set. Leaving always applies one side, chosen by where the player's
 * position lies relative to the collider's min edge. IsVertical moves that measurement from x to
 * y. Start caches the collider's length on the matching axis, which the exit check divides by.
 * Sounds play on the first player or on this trigger, depending on each side's flag.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine

{
    /// <summary>
    /// Add this component to an object, it'll switch the music state and tension and play a sound depending on the side the player leaves it by
    /// </summary>
    public class MusicStateTrigger : MonoBehaviour
    {
        [Space(10)]
        [Header("Left or Bottom")]
        public MusicStateStates MusicStateOnLeft = MusicStateStates.Action;
        public MusicStateTensionStates TensionOnLeft;
        public string SoundNameOnLeft;
        public bool PlaySoundLeftOnPlayer = true; 
        [Space(10)]
        [Header("Right or Top")]
        public MusicStateStates MusicStateOnRight = MusicStateStates.Calm;
        public MusicStateTensionStates TensionOnRight;
        public string SoundNameOnRight;
        public bool PlaySoundRightOnPlayer = true; 
        [Space(10)]
        public bool ActivateSwitchOnCollision;
        public bool IsVertical;
        protected float _depth;
        protected BoxCollider2D _collider;
        /// <summary>
        /// The world-space extent along the chosen axis, measured once in Start, so later resizing
        /// or scaling is not picked up.
        /// </summary>
        protected float _colliderLength;
        
        
        private void Start()
        {
            _collider = GetComponent<BoxCollider2D>();
            _colliderLength = _collider.bounds.max.x - _collider.bounds.min.x;
            if (IsVertical)
            {
                _colliderLength = _collider.bounds.max.y - _collider.bounds.min.y;
            }
        }


        /// <summary>
        /// OnTriggerEnter2D we apply the left settings if switching on collision is enabled
        /// </summary>
        /// <param name="coll">Coll.</param>
        void OnTriggerEnter2D(Collider2D coll) {
            // Only objects tagged "Player" cause any switch.
            if (coll.CompareTag("Player"))
            {
                if (ActivateSwitchOnCollision)
                {
                    PersistentSingleton<SoundManager>.Instance.SetMusicState(MusicStateOnLeft);
                    PersistentSingleton<SoundManager>.Instance.SetMusicTension(TensionOnLeft);
                    if (PlaySoundLeftOnPlayer)
                    {
                        // With PlaySoundLeftOnPlayer set, the sound goes to the first player in
                        // LevelManager; otherwise it plays on this trigger.
                        PersistentSingleton<SoundManager>.Instance.PlaySound(SoundNameOnLeft, Singleton<LevelManager>.Instance.Players[0].gameObject);    
                    }
                    else
                    {
                        PersistentSingleton<SoundManager>.Instance.PlaySound(SoundNameOnLeft, gameObject);
                    }
                    
                }
            }
        }
        
        void OnTriggerExit2D(Collider2D coll) {
            if (coll.CompareTag("Player"))
            {   
                // _depth is the player's position measured from the min edge as a fraction of the
                // length: 0 at the left edge, 1 at the right. Example: with min x 10 and length 4,
                // leaving at x 9.8 gives −0.05, so the left settings apply; leaving at 14.1 gives
                // 1.025, so the right settings apply.
                _depth = (coll.transform.position.x - _collider.bounds.min.x) / _colliderLength;
                if (IsVertical)
                {
                    // In vertical mode the value is recomputed on y, replacing the x result.
                    _depth = (coll.transform.position.y - _collider.bounds.min.y) / _colliderLength;
                }
                // Only the sign matters. Any exit with the player's pivot at or past the min edge
                // applies the right (top) settings, even if the pivot is still inside the box.
                if (_depth < 0)
                {
                    
                    PersistentSingleton<SoundManager>.Instance.SetMusicState(MusicStateOnLeft);
                    PersistentSingleton<SoundManager>.Instance.SetMusicTension(TensionOnLeft);
                    if (PlaySoundLeftOnPlayer)
                    {
                        PersistentSingleton<SoundManager>.Instance.PlaySound(SoundNameOnLeft, Singleton<LevelManager>.Instance.Players[0].gameObject);    
                    }
                    else
                    {
                        PersistentSingleton<SoundManager>.Instance.PlaySound(SoundNameOnLeft, gameObject);
                    }
                    
                }
                else
                {
                    PersistentSingleton<SoundManager>.Instance.SetMusicState(MusicStateOnRight);
                    PersistentSingleton<SoundManager>.Instance.SetMusicTension(TensionOnRight);
                    if (PlaySoundRightOnPlayer)
                    {
                        PersistentSingleton<SoundManager>.Instance.PlaySound(SoundNameOnRight, Singleton<LevelManager>.Instance.Players[0].gameObject);    
                    }
                    else
                    {
                        PersistentSingleton<SoundManager>.Instance.PlaySound(SoundNameOnRight, gameObject);
                    }
                }

            }
        }
    }
}
