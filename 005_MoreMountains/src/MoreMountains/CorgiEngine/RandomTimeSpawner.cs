/*
 * Spawns ObjectToSpawn at random intervals. FixedUpdate drains a timer, which pauses during time
 * freeze, and when it drops below zero rerolls it between TimeToRestartMin and TimeToRestartMax
 * and calls SpawnObject. SpawnObject takes an object from BGSpawnSystem, places it at this
 * transform plus the offsets, activates it, and adds the optional effect and the sound.
 */
using UnityEngine;
using MoreMountains.Tools;
namespace MoreMountains.CorgiEngine
{
    public class RandomTimeSpawner : MonoBehaviour
    {
        public GameObject ObjectToSpawn;
        public float SpawnPositionXOffset;
        public float SpawnPositionYOffset;
        public GameObject SpawnEffect;
        
        [Header("Sounds")]
        public string SpawnSfxName;
        public float TimeToRestartMin = 1;
        public float TimeToRestartMax = 3;

        protected float _timer;
        protected Vector3 _spawnPosition;

        protected void Awake()
        {
            // The first spawn happens about 0.1 seconds after start; later ones wait 1 to 3
            // seconds with the defaults.
            _timer = 0.1f;
        }

        protected void SpawnObject()
        {
            // If no object is returned nothing spawns, but the timer has already been rerolled, so
            // the next attempt waits a full interval.
            GameObject nextGameObject = BGSpawnSystem.GetNextObject(ObjectToSpawn, true);

            if (nextGameObject)
            {
                _spawnPosition = transform.position; 
                _spawnPosition.x += SpawnPositionXOffset;
                _spawnPosition.y += SpawnPositionYOffset;

                nextGameObject.transform.position = _spawnPosition;
                nextGameObject.gameObject.SetActive(true);
                if (SpawnEffect)
                {
                    Instantiate(SpawnEffect, _spawnPosition, Quaternion.identity);
                }
                PersistentSingleton<SoundManager>.Instance.PlaySound(SpawnSfxName, gameObject);
            }
        }

        protected void FixedUpdate()
        {
            if (Singleton<BGLevelManager>.Instance != null && Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
            {
                return;
            }
            
            _timer -= Time.deltaTime;

            if (_timer < 0)
            {
                _timer = Random.Range(TimeToRestartMin, TimeToRestartMax);
                SpawnObject();
            }
        }
        
    }
}
