/*
 * Applies the jump overrides inherited from CharacterJumpOverride only when other code calls
 * Enter2D or Exit2D with a game object, because both trigger callbacks are overridden to do
 * nothing. With AffectPlayerOnly set, any object other than the first entry in LevelManager's
 * Players list is ignored.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class BGCharacterJumpWaterOverride : CharacterJumpOverride
    {
        [Header("Affect")]
        public bool AffectPlayerOnly = true ;

        protected CollisionWithPhysicsVolumeCheck _collisionWithPhysics;

        protected void Start()
        {
            _collisionWithPhysics = GetComponent<CollisionWithPhysicsVolumeCheck>();
        }

        /// <summary>
        /// Left empty so that touching this collider changes nothing by itself; SetOnEnter and
        /// SetOnExit run only through Enter2D and Exit2D.
        /// </summary>
        protected override void OnTriggerEnter2D(Collider2D collider)
        {
            
        }

        protected override void OnTriggerExit2D(Collider2D collider)
        {


        }

        public void Enter2D(GameObject go)
        {
            if (AffectPlayerOnly && go.gameObject != LevelManager.Instance.Players[0].gameObject)
                return;
            

            SetOnEnter(go);
            
        }

        public void Exit2D(GameObject go)
        {
            if (AffectPlayerOnly && go.gameObject != LevelManager.Instance.Players[0].gameObject)
                return;
            
            
            SetOnExit(go);
        }
    }
}
