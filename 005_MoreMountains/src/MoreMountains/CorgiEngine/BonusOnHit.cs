/*
 * Drops pickups when this object is hit or killed. OnHit picks the hit or kill list and rolls each
 * Bonus's probability on its own. Every winning entry goes to SpawnBonus with a running row index
 * that lifts its pickups higher. SpawnBonus fetches each copy through CFX_SpawnSystem, skipping
 * extra lives when the first player's health is full and crystals when the player is at capacity.
 * It then animates the copies into a small fan above the drop point and stops their spawn movement
 * shortly after.
 */
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class BonusOnHit : MonoBehaviour
    {
        public List<Bonus> BonusesOnHit;
        public List<Bonus> BonusesOnKill;
        public GameObject Effect;
        public Vector2 SpawnOffset;

        protected const float _time = 0.5f;
        protected const float _timeBeforeCanBeTaken = 0.35f;
        protected const float _verticalDistanceMin = 0.42f;
        protected const float _verticalIndexOffset = 0.32f;

        public void OnHit(bool isKilled)
        {
            List<Bonus> CurrentBonuses = BonusesOnHit;

            if (isKilled)
            {
                CurrentBonuses = BonusesOnKill;
            }

            // Counts only the bonuses that passed their roll, so the rows stay packed with no
            // gaps.
            int i = 0;

            foreach (Bonus bonus in CurrentBonuses)
            {
                // A probability of 0 never spawns, since Random.Range never returns a value below
                // 0.
                if ((bonus.BonusProbability > Random.Range(0f, 1f)) &&
                    bonus.BonusPrefab != null)
                {
                    SpawnBonus(bonus, i);
                    i++;
                }
            }
        }

        private void SpawnBonus(Bonus bonus, int index)
        {
            for (int j = 0; j < bonus.BonusCount; j++)
            {
                if (bonus.BonusPrefab.GetComponent<FullLives>())
                {
                    BGHealth health = Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGHealth>();
                    if (health 
                        && (health.CurrentHealth == health.MaximumHealth))
                    {
                        // Returning here stops all remaining copies of this bonus, not just the
                        // current one.
                        return;
                    }
                }

                GameObject spawnedBonusObject =
                    CFX_SpawnSystem.GetNextObject(bonus.BonusPrefab, false);

                if (spawnedBonusObject)
                {
                    bool spawnItem = true;
                    // Crystal pickups are recognised by the spawned object's name prefix. At or
                    // above capacity, the copy is fetched but left inactive.
                    if (spawnedBonusObject.name.StartsWith("Crystal"))
                    {
                        int currentCrystals =
                            Singleton<LevelManager>.Instance.Players[0].GetComponent<BGCharacterInventory>().MainInventory.GetQuantity("Crystal");
                        int crystalCapacity = 
                            Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<AncientInterfaceCrystalCollector>().GetCurrentCapacity();
                        spawnItem = currentCrystals < crystalCapacity;
                    }

                    if (spawnItem)
                    {
                        spawnedBonusObject.SetActive(true);
                        BGItemPicker bgItemPicker = spawnedBonusObject.GetComponent<BGItemPicker>();
                        bgItemPicker.Reset();
                        spawnedBonusObject.transform.position =
                            (Vector2)transform.position + SpawnOffset;
                        if (spawnedBonusObject.GetComponent<SpriteRenderer>())
                        {
                            // Raises the pickup by half its sprite's height above the offset
                            // point.
                            float spriteHeight = spawnedBonusObject.GetComponent<SpriteRenderer>().bounds.size.y / 2f;
                            Vector2 localSpawn = (Vector2)spawnedBonusObject.transform.position;
                            localSpawn.y += spriteHeight;
                            spawnedBonusObject.transform.position = localSpawn;
                        }
                        spawnedBonusObject.transform.rotation = Quaternion.identity;

                        Helpers.PlayParticle(Effect, gameObject);
                        Tools.PersistentSingleton<SoundManager>.Instance.PlaySound(bonus.BonusSpawnSfxName, gameObject);

                        Vector2 target = spawnedBonusObject.transform.position;
                        // Copies are spread symmetrically. With BonusCount 3, startPosition is -1,
                        // so the copies get x offsets of -0.16, 0 and 0.16, and the outer two sit
                        // 0.08 lower than the centre one. Each row index adds 0.32 on top of the
                        // 0.42 minimum lift.
                        float startPosition = -(bonus.BonusCount / 2f) + 0.5f;
                        target.x += (startPosition + j) * 0.16f;
                        target.y += -Mathf.Abs((startPosition + j)) * _verticalIndexOffset * 0.25f
                            + _verticalDistanceMin + index * _verticalIndexOffset;
                        // Running the coroutines on the GameManager keeps them going even if this
                        // object is disabled or destroyed after the hit.
                        PersistentSingleton<GameManager>.Instance.StartCoroutine(MMMovement.MoveSmoothFromTo(spawnedBonusObject,
                            spawnedBonusObject.transform.position, target,
                            _time, 0.025f));
                        // The 0.6 second wait outlasts the 0.5 second move, so the spawn movement
                        // stops after the pickup has arrived.
                        PersistentSingleton<GameManager>.Instance.StartCoroutine(ActivateIdle(spawnedBonusObject,
                            0.6f));
                    }
                }
            }
        }

        private System.Collections.IEnumerator ActivateIdle(GameObject spawnedBonusObject, float delay)
        {
            yield return new WaitForSeconds(delay);
            spawnedBonusObject.GetComponent<BGItemPicker>().StopSpawningMovement();
        }
    }

    /// <summary>
    /// Settings for one kind of drop: its prefab, its chance per hit from 0 to 1, its number of
    /// copies from 1 to 10 in the inspector, and its spawn sound name.
    /// </summary>
    [System.Serializable]
    public class Bonus
    {
        public GameObject BonusPrefab;
        [Range(0f, 1f)]
        public float BonusProbability;
        [Range(1, 10)]
        public int BonusCount = 1;
        [Space(10)]
        [Header("Sounds")]
        public string BonusSpawnSfxName;
    }
}
