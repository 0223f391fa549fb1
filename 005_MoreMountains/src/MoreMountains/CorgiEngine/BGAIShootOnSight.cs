using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Add this component to a character and it'll shoot the specified weapon as soon as a Player (or any other defined layer(s)) is seen
    /// The character will keep shooting until the player is out of sight or gets killed
    /// This component requires a CharacterHandleWeapon ability
    /// </summary>
    [RequireComponent(typeof(CharacterHandleWeapon))]
    [AddComponentMenu("Corgi Engine/Character/AI/BG AI Shoot on Sight")]
    public class BGAIShootOnSight : AIShootOnSight
    {

        [Information("Raycast follow player, raycast flip on player change", MoreMountains.Tools.InformationAttribute.InformationType.Info, false)]
        [Header("Bitmap Galaxy")]
        public bool RaycastYFollowsPlayer;

        /// <summary>
        /// Cached once in Start, so only the first player is aimed at.
        /// </summary>
        protected Transform _player;
        /// <summary>
        /// Get info from attached components
        /// </summary>
        protected override void Start()
        {
            base.Start();
            // we get the first player's transform
            _player = LevelManager.Instance.Players[0].transform;
        }
        /// <summary>
        /// Casts a ray in the direction the enemy is facing
        /// If a player is found, we start shooting
        /// </summary>
        protected override void Update()
        {

            if (_character == null || _characterShoot == null)
            {
                return;
            }

            // we adjust our target hit position
            RaycastOriginOffset.y = -(transform.position.y - _player.transform.position.y);

            // we determine our direction
            _direction = (_character.IsFacingRight) ? Vector2.right : Vector2.left;

            // we cray cast in that direction to see if there's anything in the path
            _raycastOrigin.x = _character.IsFacingRight ? transform.position.x + RaycastOriginOffset.x : transform.position.x - RaycastOriginOffset.x;
            _raycastOrigin.y = transform.position.y + RaycastOriginOffset.y;
            // The ray points only the way the enemy faces, so a player behind it is never hit.
            _raycast = MMDebug.RayCast(_raycastOrigin, _direction, ShootDistance, TargetLayerMask, Color.yellow, true);

            // if we've detected a target and we're not already shooting
            if (_raycast)
            {
                // we start shooting
                _characterShoot.ShootStart();
            }
            else
            {
                // otherwise we stop shooting
                _characterShoot.ShootStop();
            }

        }
    }
}
