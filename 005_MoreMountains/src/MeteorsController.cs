/*
 * Rains meteors using pooled projectiles. StartSpawning sets _isSpawning and starts a loop that,
 * every _timeBetweenSpawns seconds, spawns one meteor at a left spawn point and one at a right
 * one. Each side picks a random point, rerolling to avoid the point it used last whenever that
 * side has more than one point. StopSpawning clears the flag and stops the loop, and Restart also
 * forgets the last used points.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class MeteorsController : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private float _timeBetweenSpawns = 0.5f;
    [SerializeField] private float _meteorsSpeed = 30.0f;
    [SerializeField] private GameObject _meteorPrefab;
    [SerializeField] private Transform[] _rightSpawnPoints;
    [SerializeField] private Transform[] _leftSpawnPoints;
    private bool _isSpawning;
    /// <summary>
    /// -1 means no point has been used yet, so the first pick on each side never needs a reroll.
    /// </summary>
    private int _lastSpawnPointRightUsed = -1;
    private int _lastSpawnPointLeftUsed = -1;
    
    public void Restart()
    {
        _lastSpawnPointRightUsed = -1;
        _lastSpawnPointLeftUsed = -1;
        StopSpawning();
    }
    
    public void StartSpawning()
    {
        _isSpawning = true;
        // Each call starts another loop; StopSpawning ends all of them because it stops every
        // coroutine.
        StartCoroutine(StartSpawnning_Coroutine());
    }

    public void StopSpawning()
    {
        _isSpawning = false;
        StopAllCoroutines();
    }
    
    public IEnumerator StartSpawnning_Coroutine()
    {
        // The flag is checked once per cycle, but stopping is immediate because StopSpawning also
        // stops the coroutine.
        while (_isSpawning)
        {
            // One meteor spawns on each side every cycle, left first.
            SpawnProjectile(GetNextSpawnPosition(SpanwerSide.Left));
            SpawnProjectile(GetNextSpawnPosition(SpanwerSide.Right));
            yield return new WaitForSeconds(_timeBetweenSpawns);
        }
    }

    private Vector3 GetNextSpawnPosition(SpanwerSide side)
    {
        int spawnPoint;
        
        switch (side)
        {
            case SpanwerSide.Left:
                // The integer overload of Random.Range excludes the upper bound, so the index
                // always falls inside the array.
                spawnPoint = Random.Range(0, _leftSpawnPoints.Length);
                
                // Rerolls only when there is another point to move to. For example, with 3 points
                // and last index 1, a roll of 1 repeats until 0 or 2 comes up; with a single point
                // the repeat is accepted.
                if (spawnPoint == _lastSpawnPointLeftUsed && _leftSpawnPoints.Length > 1)
                {
                    bool cycle = true;
                    while (cycle)
                    {
                        if (spawnPoint == _lastSpawnPointLeftUsed)
                        {
                            spawnPoint = Random.Range(0, _leftSpawnPoints.Length);
                        }
                        else
                        {
                            cycle = false;
                        }
                            
                    }
                }
                // Each side keeps its own history, so the left pick never constrains the right
                // one.
                _lastSpawnPointLeftUsed = spawnPoint;
                return _leftSpawnPoints[spawnPoint].position;
                
            case SpanwerSide.Right:
                spawnPoint = Random.Range(0, _rightSpawnPoints.Length);
                if (spawnPoint == _lastSpawnPointRightUsed && _rightSpawnPoints.Length > 1)
                {
                    bool cycle = true;
                    while (cycle)
                    {
                        if (spawnPoint == _lastSpawnPointRightUsed)
                        {
                            spawnPoint = Random.Range(0, _rightSpawnPoints.Length);
                        }
                        else
                        {
                            cycle = false;
                        }
                    }
                }
                _lastSpawnPointRightUsed = spawnPoint;
                return _rightSpawnPoints[spawnPoint].position;
        }
        
        // Reached only for a side value outside the two enum cases.
        return Vector3.zero;
    }

    public void SpawnProjectile(Vector3 spawnPosition)
    {
        GameObject obj = BGSpawnSystem.GetNextObject(_meteorPrefab, false);
        if (obj)
        {
            Vector2 direction = Vector2.down;
            obj.transform.position = spawnPosition;
            obj.gameObject.SetActive(true);
            Rigidbody2D rigidbody = obj.GetComponent<Rigidbody2D>();
            // Sets the pooled body to Dynamic so physics moves it after activation.
            rigidbody.bodyType = RigidbodyType2D.Dynamic;

            Projectile projectile = obj.GetComponent<Projectile>();
            // Only the speed is set here; no direction is passed to the Projectile.
            projectile.Speed = _meteorsSpeed;
        }
    }

    enum SpanwerSide
    {
        Left,
        Right,
    }
    
}
