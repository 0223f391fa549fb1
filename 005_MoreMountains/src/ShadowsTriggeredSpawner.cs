/*
 * Keeps up to a set number of pooled shadow enemies near the player while spawning is active,
 * spawning them one at a time with a cooldown. StartSpawning makes a new tracking list and runs a
 * per-frame coroutine. Each frame the coroutine drops shadows that are no longer active, then
 * advances the cooldown only while the count is under the cap. When the cooldown is reached,
 * SpawnShadow takes an object from the effect pool, configures its children and places it to the
 * left or right of the first player. Spawning stops when the component is disabled or a
 * PlayerDeath engine event arrives.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class ShadowsTriggeredSpawner : MonoBehaviour, MMEventListener<CorgiEngineEvent>
{
    [SerializeField] public GameObject[] Shadows;
    [SerializeField] private int _maxNumberOfShadows = 3;
    [SerializeField] private float _spawnCooldown = 2f;
    [SerializeField] private Vector2 _spawnDistance;
    [SerializeField] private float _yPositionRandomRange = 1f;

    /// <summary>
    /// Counts toward _maxNumberOfShadows; entries leave it once their object stops being active in
    /// the hierarchy.
    /// </summary>
    public List<GameObject> _activeShadows;
    public bool _isSpawningActive;
    private float _spawnTimer;

    private Coroutine _spawnCoroutine;

    private void OnEnable()
    {
        this.MMEventStartListening();
    }

    private void OnDisable()
    {
        // Stopping before unsubscribing ends the coroutine even though no further PlayerDeath
        // event can reach this component.
        StopSpawning();
        this.MMEventStopListening();
    }

    public void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
    {
        var type = corgiEngineEvent.EventType;
        if (type == CorgiEngineEventTypes.PlayerDeath) StopSpawning();
    }

    public void StartSpawning()
    {
        // Repeated calls while active are ignored, so only one coroutine runs at a time.
        if (_isSpawningActive) return;

        // A new list is made on every start, so shadows spawned in an earlier run are not counted
        // toward the cap.
        Initialize();
        _isSpawningActive = true;
        _spawnCoroutine = StartCoroutine(Spawning_Coroutine());
    }

    public void StopSpawning()
    {
        if (_spawnCoroutine != null) StopCoroutine(_spawnCoroutine);

        _spawnCoroutine = null;
        _isSpawningActive = false;
    }

    private void CleanShadowsList()
    {
        _activeShadows.Clear();
    }

    private IEnumerator Spawning_Coroutine()
    {
        // Starting the timer at the full cooldown lets the first shadow appear on the first frame.
        _spawnTimer = _spawnCooldown;
        while (_isSpawningActive)
        {
            // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
            for (var i = _activeShadows.Count - 1; i >= 0; i--)
                if (!_activeShadows[i].activeInHierarchy)
                    _activeShadows.RemoveAt(i);

            if (_activeShadows.Count < _maxNumberOfShadows)
            {
                // The timer stops while the cap is reached. With a 2 s cooldown, a shadow that
                // despawns at the cap starts a fresh 2 s wait counted from the last spawn's reset.
                _spawnTimer += Time.deltaTime;
                SpawnShadow();
            }

            yield return null;
        }
    }

    private void SpawnShadow()
    {
        if (_spawnTimer >= _spawnCooldown)
        {
            _spawnTimer = 0;
            // Only the first prefab in Shadows is ever requested.
            var shadow = CFX_SpawnSystem.GetNextObject(Shadows[0]);
            if (shadow)
            {
                _activeShadows.Add(shadow);
                // Colliders, AI target and speed modifiers are all set before SetActive, so the
                // shadow is fully configured when it first becomes active.
                shadow.GetComponent<Collider2D>().enabled = true;
                shadow.transform.position = GetSpawnPosition();
                shadow.transform.GetChild(0).GetComponent<AIBrain>().SetPlayerAsTargetOnStart = true;
                var transformInTransformOfShadow = shadow.transform.GetChild(1).transform;
                var scaleVector = transformInTransformOfShadow.localScale;
                // Resets the second child's horizontal scale to 1, clearing any flip left from
                // earlier use of the pooled object.
                scaleVector.x = 1f;
                transformInTransformOfShadow.localScale = scaleVector;
                var characterFly = shadow.transform.GetChild(0).GetComponent<CharacterFly>();
                characterFly.HorizontalSpeedModifier = 1.25f;
                characterFly.VerticalSpeedModifier = 1.25f;
                characterFly.MovementSpeedMultiplier = 1.25f;
                shadow.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
                shadow.transform.GetChild(0).GetComponent<AIShadowInfectedChaser>().IsCutSceneBanishShadow = false;
                shadow.gameObject.SetActive(true);
            }
        }
    }

    private Vector3 GetSpawnPosition()
    {
        var player = LevelManager.Instance.Players[0];
        var playerPosition = player.transform.position;
        // The integer Random.Range excludes its upper bound, so it returns 0 or 1, giving an even
        // chance of the right or the left side. The height offset is a float drawn between
        // _spawnDistance.y and _yPositionRandomRange.
        return Random.Range(0, 2) > 0
            ? new Vector3(playerPosition.x + _spawnDistance.x,
                playerPosition.y + Random.Range(_spawnDistance.y, _yPositionRandomRange), playerPosition.z)
            : new Vector3(playerPosition.x - _spawnDistance.x,
                playerPosition.y + Random.Range(_spawnDistance.y, _yPositionRandomRange), playerPosition.z);
    }

    public void Initialize()
    {
        _activeShadows = new List<GameObject>();
    }
}
