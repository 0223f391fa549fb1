/*
 * Drops an ice block from above the camera view on the left or right side. SpawnFallingIceBlock
 * picks that side's spawn point and starts a coroutine. The coroutine moves the telegraph marker
 * to the top edge of the camera at that x, plays its particles and shakes the camera. After
 * _telegraphTime it takes a pooled block, places it _spawnYOffset above that edge and sends it
 * straight down.
 */
using System.Collections;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class RavenBossIceBlockFallingController : MonoBehaviour {
    [Header("References")]
    [SerializeField] private GameObject _iceBlockPrefab;
    [SerializeField] private GameObject _telegraphObject;
    [SerializeField] private ParticleSystem _telegraphPFX;
    [SerializeField] private ShakePreset _cameraShakePreset;

    [SerializeField] private Transform _leftSpawnPoint;
    [SerializeField] private Transform _rightSpawnPoint;
    
    [SerializeField] private float _telegraphTime = 3f;
    [SerializeField] private float _projectileSpeed = 5f;
    [SerializeField] private float _spawnYOffset = 1f;
    
    public void SpawnFallingIceBlock(RavenBossForceSidesAttackTrigger.IceBlockPosition position) {
        switch (position) {
            case RavenBossForceSidesAttackTrigger.IceBlockPosition.Left:
                StartCoroutine(SpawnIceBlock_Coroutine(_leftSpawnPoint.position));
                break;
            case RavenBossForceSidesAttackTrigger.IceBlockPosition.Right:
                StartCoroutine(SpawnIceBlock_Coroutine(_rightSpawnPoint.position));
                break;
        }
    }

    /// <summary>
    /// The top edge is the camera's y plus orthographicSize, which is half the view height. For
    /// example, a camera at y 10 with size 5 puts the marker at 15, and the block at 16 with offset
    /// 1. Both values are read before the wait, so camera movement during the telegraph is not
    /// followed.
    /// </summary>
    private IEnumerator SpawnIceBlock_Coroutine(Vector3 spawnPosition) {
        float cameraHeight = BGLevelManager.Instance.Camera2d.GameCamera.orthographicSize;
        
        Vector3 topPosition = BGLevelManager.Instance.Camera2d.GameCamera.transform.position;
        _telegraphObject.transform.position = new Vector3(spawnPosition.x, topPosition.y + cameraHeight, spawnPosition.z);
        _telegraphPFX.Play();
        
        ProCamera2DShake.Instance.Shake(_cameraShakePreset);
        
        yield return new WaitForSeconds(_telegraphTime);
        
        GameObject iceBlock = BGSpawnSystem.GetNextObject(_iceBlockPrefab);
        
        // If the pool returns no object, the telegraph has still played but no block falls.
        if (iceBlock) { 
            // Set up the projectile
            iceBlock.transform.position = new Vector3(spawnPosition.x, topPosition.y + cameraHeight + _spawnYOffset, spawnPosition.z);
            iceBlock.gameObject.SetActive(true);
            iceBlock.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

            ProjectileBallistic projectile = iceBlock.GetComponent<ProjectileBallistic>();
            projectile.Velocity = _projectileSpeed;
            projectile.SetDirection(Vector2.down, Quaternion.identity, false);
        }
    }


}
