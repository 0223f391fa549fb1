/*
 * Spawns a prefab, with an optional effect and a sound, at a fixed offset from this object each
 * time it is enabled.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class SimpleSpawner : MonoBehaviour
    {
        public float SpawnPositionXOffset;
        public float SpawnPositionYOffset;

        [Header("Sounds")]
        public string SpawnSfxName;

        public GameObject SpawnEffect;
        public GameObject ObjectToSpawn;

        protected Vector3 _spawnPosition;

        protected void Awake() {
            // The spawn point is computed once in Awake, so moving the spawner afterwards does not
            // change where objects appear.
            _spawnPosition = this.transform.position;

            _spawnPosition.x += this.SpawnPositionXOffset;
            _spawnPosition.y += this.SpawnPositionYOffset;
        }

        protected void OnEnable() {
            SpawnObject();
        }

        protected void SpawnObject() {
            if (SpawnEffect) {
                Instantiate(SpawnEffect, _spawnPosition, Quaternion.identity);
            }
            // Each enable creates a new instance; earlier ones are left in place.
            Instantiate(ObjectToSpawn, _spawnPosition, Quaternion.identity);
            SoundManager.Instance.PlaySound(SpawnSfxName, this.gameObject);
        }
    }
}
