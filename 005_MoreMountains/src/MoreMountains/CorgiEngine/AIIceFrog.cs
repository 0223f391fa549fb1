/*
 * Fires a projectile for a frog built on AIDesertFrog. ShootProjectile takes an object from
 * BGSpawnSystem, places it at _spawnPos plus SpawnOffset, and launches it along transform.right at
 * _projectileSpeed. The offset and the speed are mirrored when the sprite is flipped.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class AIIceFrog : AIDesertFrog
    {
        [Header("Projectile")]
        public GameObject ProjectilePrefab;
        public UnityEngine.Transform _spawnPos;
        public float _projectileSpeed;
        public UnityEngine.Vector3 SpawnOffset = Vector3.zero;

        protected virtual void ShootProjectile()
        {
            GameObject nextProjectile = BGSpawnSystem.GetNextObject(ProjectilePrefab, false);
            if (nextProjectile != null)
            {
                Vector3 spawnOffset = Vector3.zero;
                // Example: a SpawnOffset of (0.5, 0.2) becomes (-0.5, 0.2) when flipX is set, and
                // is then rotated by the local rotation.
                spawnOffset.x = (_spriteRenderer.flipX) ? -SpawnOffset.x : SpawnOffset.x;
                spawnOffset.y = SpawnOffset.y;
                spawnOffset = transform.localRotation * spawnOffset;
                nextProjectile.transform.position = _spawnPos.position + spawnOffset;
                nextProjectile.transform.rotation = transform.rotation;
                nextProjectile.gameObject.SetActive(true);
                nextProjectile.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                ProjectileBallistic projectile = nextProjectile.GetComponent<ProjectileBallistic>();
                // A flipped sprite negates the speed, so transform.right times the speed points
                // the other way.
                projectile.Velocity = (_spriteRenderer.flipX) ? -_projectileSpeed : _projectileSpeed;
                projectile.Direction = transform.right;

                Vector2 velocity = (Vector2)(transform.right * projectile.Velocity);
                projectile.SetVelocity(velocity);

                if (projectile.ProjectileIsFacingRight != _character.IsFacingRight)
                {
                    projectile.Flip();
                }
            }
        }
    }
}
