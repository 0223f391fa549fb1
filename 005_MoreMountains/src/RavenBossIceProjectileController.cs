/*
 * Fires fans of ice projectiles from the boss toward the player. While aiming is on, Update turns
 * this transform to face the first player. ShootIceProjectiles runs a coroutine of waves. Each
 * wave invokes shootCallback, waits for SpawnProjectileFromAnimationEvent (unless told to ignore
 * it) and spawns a cone of pooled projectiles around the current facing. It then invokes
 * ProjectileShotCallback, plays the sound and waits _timeBetweenWaves. Successive waves alternate
 * between no offset and _offset degrees, which staggers their angles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using Random = UnityEngine.Random;

public class RavenBossIceProjectileController : MonoBehaviour {
    [SerializeField] private Transform _spawnPos;
    [SerializeField] private float _angle;
    [SerializeField] private float _timeBetweenWaves = 1f;
    [SerializeField] private float _projectileSpeed;
    [SerializeField] private float _offset = 25f;
    [SerializeField] private GameObject _iceProjectileObject;

    private bool _aimEnabled = true;
    [SerializeField] private float _coneSizeAngle = 45f;
    [SerializeField] private int _numberOfProjectilesInWave = 5;

    [SerializeField] private string _projectilesSFX;
    
    private bool _applyOffset;

    private bool _allowSpawnProjectileFromAnimation;
    
    public void SetAimEnabled(bool enabled) {
        _aimEnabled = enabled;
    }

    /// <summary>
    /// Each call starts its own coroutine. Overlapping calls run at the same time and share one
    /// animation flag, so a single event can release whichever coroutine checks it first.
    /// </summary>
    public void ShootIceProjectiles(int numberOfWaves, float animationTelegraphTime = 0f, Action shootCallback = null, Action ProjectileShotCallback = null, bool ignoreAnimationEvent = false) {
        StartCoroutine(StartSpawnProjectile_Coroutine(numberOfWaves, animationTelegraphTime, shootCallback, ProjectileShotCallback, ignoreAnimationEvent));
    }

    public void Update() {
        if (_aimEnabled) {
            Transform playerTransform = LevelManager.Instance.Players[0].gameObject.transform;
            
            // The player's z is flattened to 0. For example, a player up and to the right at equal
            // distances gives Atan2 of 45 degrees.
            Vector3 relativePosition = new Vector3(playerTransform.position.x, playerTransform.position.y, 0) - transform.position;
            
            float angle = Mathf.Atan2(relativePosition.y, relativePosition.x) * Mathf.Rad2Deg;
        
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }

    public void SetTimeBetweenWaves(float time) {
        _timeBetweenWaves = time;
    }

    /// <summary>
    /// Stops the wave coroutines only; projectiles already fired are separate objects and keep
    /// flying.
    /// </summary>
    public void StopProjectilesSpawn() {
        StopAllCoroutines();
    }

    public void SpawnProjectileFromAnimationEvent() {
        _allowSpawnProjectileFromAnimation = true;
    }
    
    public IEnumerator StartSpawnProjectile_Coroutine(int numberOfWaves, float animationTelegraphTime = 0f, Action shootCallback = null, Action ProjectileShotCallback = null, bool ignoreAnimationEvent = false) {
        // Both flags are reset here so that a leftover event from an earlier run cannot release
        // the first wave.
        _applyOffset = false;
        _allowSpawnProjectileFromAnimation = false;
        
        for (int i = 0; i < numberOfWaves; i++) {
            float offset = _applyOffset ? _offset : 0;
            
            shootCallback?.Invoke();
            // With ignoreAnimationEvent true, waves fire on timing alone.
            while (!_allowSpawnProjectileFromAnimation && !ignoreAnimationEvent) {
                yield return null;
            }
            _allowSpawnProjectileFromAnimation = false;
            
            SpawnProjectile(offset);
            ProjectileShotCallback?.Invoke();
            
            if (_projectilesSFX != null && PersistentSingleton<SoundManager>.Instance != null) {
                PersistentSingleton<SoundManager>.Instance.PlaySound(_projectilesSFX, gameObject);
            }
            
            yield return new WaitForSeconds(_timeBetweenWaves);
        }
    }

    /// <summary>
    /// The cone starts at facing plus offset minus half the cone size, and each step is the cone
    /// size divided by the count. For example, facing 0, offset 0, cone 45 and five projectiles
    /// give a start of -22.5 and a step of 9, so the angles are -22.5, -13.5, -4.5, 4.5 and 13.5.
    /// The next wave, with offset 25, adds 25 to each.
    /// </summary>
    public void SpawnProjectile(float offset) {
        float startAngle = transform.rotation.eulerAngles.z + offset - _coneSizeAngle / 2;
        float angleStep = _coneSizeAngle / _numberOfProjectilesInWave;

        // The flip happens here rather than in the coroutine, so a direct call to SpawnProjectile
        // also changes which offset the next wave uses.
        _applyOffset = !_applyOffset;
        
        for (int i = 0; i < _numberOfProjectilesInWave; i++) {
            float projectileAngle = startAngle + i * angleStep;
            
            GameObject iceProjectile = BGSpawnSystem.GetNextObject(_iceProjectileObject);
            if (iceProjectile) {
                Vector3 spawnPos = _spawnPos.position;
                Vector3 projectileDirection = CalculateProjectileDirection();
                
                // Set up the projectile
                iceProjectile.transform.position = spawnPos;
                
                    
                iceProjectile.gameObject.SetActive(true);
                iceProjectile.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

                ProjectileBallistic projectile = iceProjectile.GetComponent<ProjectileBallistic>();

                projectile.DirectionAngle = projectileAngle;
                projectile.Velocity = _projectileSpeed;
                // The direction always has x equal to 1, so the rotation is Euler z equal to
                // projectileAngle.
                projectile.SetDirection(projectileDirection, Quaternion.Euler(0, 0, projectileDirection.x * projectileAngle), false);
            }
        }
    }

    private Vector3 CalculateProjectileDirection() {
        return new Vector3(1, 0, 0);
    }
}
