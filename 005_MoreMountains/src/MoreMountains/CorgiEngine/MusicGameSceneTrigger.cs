using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine

{
    /// <summary>
    /// Add this component to an object to mark a zone with a music game scene
    /// </summary>
    public class MusicGameSceneTrigger : MonoBehaviour
    {
        /// <summary>
        /// The scene to assign to this zone. Boss is the default.
        /// </summary>
        public MusicGameScenes MusicGameScene = MusicGameScenes.Boss;
        public bool ActivateSwitchOnCollision;
        protected float _depth;
        protected BoxCollider2D _collider;

        
        
        void OnTriggerEnter2D(Collider2D coll) {
            // The inner block is reached only by a collider tagged Player, and only with
            // ActivateSwitchOnCollision set.
            if (coll.CompareTag("Player"))
            {
                if (ActivateSwitchOnCollision)
                {
                    PersistentSingleton<SoundManager>.Instance.SetMusicGameScene(MusicGameScene);
                }
            }
        }
    }
}
