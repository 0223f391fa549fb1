/*
 * Fires waves of pooled ice projectiles in a fan aimed at the first player. Every frame, Update
 * rotates this object toward player 0. SpawnProjectile uses that rotation as the centre of a cone
 * of _coneSizeAngle degrees, split across _numberOfProjectilesInWave shots. For each wave, the
 * coroutine started by ShootIceProjectiles invokes shootCallback and waits for the animation event
 * to set a flag. It then fires, invokes ProjectileShotCallback and pauses for _timeBetweenWaves.
 * Waves alternate between no offset and _offset degrees, so their fans interleave;
 * StopProjectilesSpawn cancels the remaining waves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class GranmasterProjectilesAttackController : MonoBehaviour
{
    [SerializeField] private Transform _spawnPos;
    [SerializeField] private float _timeBetweenWaves = 1.0f;
    [SerializeField] private float _offset = 25.0f;
    [SerializeField] private float _coneSizeAngle = 45.0f;
    [SerializeField] private int _numberOfProjectilesInWave = 5;
    [SerializeField] private float _angle;
    [SerializeField] private float _projectileSpeed;
    [SerializeField] private GameObject _iceProjectileObject;
    private bool _applyOffset = false;
    /// <summary>
    /// Set by the animation event and cleared by the coroutine after each wave, so one event
    /// releases exactly one wave.
    /// </summary>
    private bool _allowSpawnProjectileFromAnimation;

    public void ShootIceProjectiles(int numberOfWaves, float animationTelegraphTime = 0.0f, Action shootCallback = null, Action ProjectileShotCallback = null)
    {
        StartCoroutine(StartSpawnProjectile_Coroutine(numberOfWaves, animationTelegraphTime, shootCallback, ProjectileShotCallback));
    }
    
    public void Update()
    {
        // Needs LevelManager to hold at least one player. The target's z is set to 0 so the aim is
        // worked out in the 2D plane.
        var playerTransform =
            LevelManager.Instance.Players[0].gameObject.transform;
        Vector3 direction = ((Vector3)new Vector3(playerTransform.position.x,
            playerTransform.position.y, 0f)) - transform.position;
        // Atan2 gives the angle from the +X axis; a player directly above yields 90 degrees.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    public void SetTimeBetweenWaves(float time)
    {
        _timeBetweenWaves = time;
    }

    public void StopProjectilesSpawn()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Trigger from animation
    /// </summary>
    public void SpawnProjectileFromAnimationEvent()
    {
        _allowSpawnProjectileFromAnimation = true;
    }

    public IEnumerator StartSpawnProjectile_Coroutine(int numberOfWaves, float animationTelegraphTime = 0.0f, Action shootCallback = null, Action ProjectileShotCallback = null)
    {
        _applyOffset = false;
        // Cleared at the start so an animation event from before this attack cannot release the
        // first wave early.
        _allowSpawnProjectileFromAnimation = false;
        
        for (int i = 0; i < numberOfWaves; i++)
        {
            // Read before SpawnProjectile toggles _applyOffset, so successive waves use 0,
            // _offset, 0, and so on.
            float offset = _applyOffset ? _offset : 0.0f; 
           
            shootCallback?.Invoke();
            // There is no time limit here; if the animation never raises the event, the wave never
            // fires.
            yield return new WaitUntil(() => _allowSpawnProjectileFromAnimation == true);
            _allowSpawnProjectileFromAnimation = false;
            SpawnProjectile(offset);
            ProjectileShotCallback?.Invoke();
            yield return new WaitForSeconds(_timeBetweenWaves);
        }
    }

    public void SpawnProjectile(float offset)
    {
        float rotationOffset = (transform.rotation).eulerAngles.z;
        // The fan starts half a cone before the aim angle; aim 90, offset 0 and cone 45 give a
        // start of 67.5 degrees.
        float startRotation = rotationOffset + offset - _coneSizeAngle / 2.0f;
        // Dividing by the count, not count minus one, gives 45 / 5 = 9, so the five angles run
        // 67.5, 76.5, 85.5, 94.5 and 103.5.
        float angleIncrement = _coneSizeAngle / _numberOfProjectilesInWave;
        _applyOffset = !_applyOffset;
        
        for (int i = 0; i < _numberOfProjectilesInWave; i++)
        {
            float currentAngle = startRotation + i * angleIncrement;
            // Takes an object from the pool; a null result skips only this shot and the loop
            // continues.
            GameObject obj = BGSpawnSystem.GetNextObject(_iceProjectileObject, false);

            if (obj)
            {
                Vector3 spawnPos = _spawnPos.position;
                Vector3 direction = CalculateProjectileDirection();
                obj.transform.position = spawnPos;
                obj.gameObject.SetActive(true);
                Rigidbody2D rigidbody = obj.GetComponent<Rigidbody2D>();
                rigidbody.bodyType = RigidbodyType2D.Dynamic;

                ProjectileBallistic projectile = obj.GetComponent<ProjectileBallistic>();
                projectile.DirectionAngle = currentAngle;
                projectile.Velocity = _projectileSpeed;
                
                Vector3 shootDirection = direction;
                // The direction's x is always 1, so this rotation equals currentAngle around Z.
                Quaternion newProjectileRotation = Quaternion.Euler(0, 0, shootDirection.x * currentAngle);
                
                projectile.SetDirection(shootDirection, newProjectileRotation);
            }
        }
    }
    
    private Vector3 CalculateProjectileDirection()
    {
        Vector3 direction = Quaternion.Euler(0, 0, _angle) * Vector3.left;
        
        // Always returns the unit +X vector, whatever _angle holds.
        return new Vector3(1.0f, 0.0f, 0.0f);
    }
}
