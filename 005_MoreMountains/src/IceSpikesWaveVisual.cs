/*
 * Animates one spike patch that hops forward in a loop. It waits _timeToMove, plays the hide
 * animation and waits for NotifySpikesHidden. Then it jumps _moveOffset in its direction, plays
 * the attack animation and particles, and waits for NotifySpikesSpawned. Those two notifications
 * are the only way the loop advances, and NotifySpikesSpawned also reports the position to the
 * owning IceSpikesWave. The wave ends the patch with HideAndStopSpikes or StopSpikes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class IceSpikesWaveVisual : MonoBehaviour {
    [SerializeField] private Animator _animator;
    [SerializeField] private ParticleSystem _PFX;
    [SerializeField] private Transform _PFXPosition;
    
    private float _timeToBeActive = 0.5f;
    private float _timeToSpawnSpikes = 0.1f;
    private float _timeToHideSpikes = 0.1f;
    private float _timeToMove = 0.5f;
    private float _moveOffset = 0.8f;

    private bool _rightDirection = true;
    private bool _active = true;

    private IceSpikesWave _iceSpikeWave;
    
    private Vector3 _spawnPosition;
    
    private bool _spikesSpawned;

    private bool _spikesHidden;
    
    public void Hide() {
        _animator.SetTrigger("Disable");
    }

    /// <summary>
    /// IceSpikesWave passes twice its spike spacing as moveOffset, so a spacing of 0.5 gives hops
    /// of 1.0.
    /// </summary>
    public void SetValues(float moveOffset, float timeToMove, float timeToSpawnSpikes, float timeToHideSpikes, bool rightDirection, IceSpikesWave iceSpikeWave) {
        _moveOffset = moveOffset;
        _timeToMove = timeToMove;
        _timeToHideSpikes = timeToHideSpikes;
        _timeToSpawnSpikes = timeToSpawnSpikes;
        _rightDirection = rightDirection;
        _iceSpikeWave = iceSpikeWave;
    }

    /// <summary>
    /// Plays the first attack at once and starts the hop loop, whose first hide comes only after
    /// _timeToMove.
    /// </summary>
    public void Spawn(Vector3 spawnPosition) {
        _spawnPosition = spawnPosition;
        transform.position = _spawnPosition;

        _active = true;
        gameObject.SetActive(true);

        SpawnInPosition(spawnPosition);
        
        StartCoroutine(Move_Coroutine());
    }

    /// <summary>
    /// Each appearance advances the owning wave's step count, and that count is how the wave
    /// decides when to stop.
    /// </summary>
    public void NotifySpikesSpawned() {
        _spikesSpawned = true;
        _iceSpikeWave.MoveDamageCollider(transform.position);
    }
    
    public void NotifySpikesHidden() {
        _spikesHidden = true;
    }

    private IEnumerator Move_Coroutine() {
        while (_active) {
            yield return new WaitForSeconds(_timeToMove);
            
            Hide();
            // Waits one frame at a time, and the loop stays here until NotifySpikesHidden sets the
            // flag.
            while (!_spikesHidden) {
                yield return null;    
            }

            // The flags are cleared after use so that each hop waits for a fresh notification.
            _spikesHidden = false;

            if (_rightDirection) {
                SpawnInPosition(transform.position + new Vector3(_moveOffset, 0, 0));
            }
            else {
                SpawnInPosition(transform.position - new Vector3(_moveOffset, 0, 0));
            }

            while (!_spikesSpawned) {
                yield return null;
            }

            _spikesSpawned = false;
        }
    }

    private void SpawnInPosition(Vector3 spawnPosition) {
        transform.position = spawnPosition;
        _PFX.transform.position = _PFXPosition.position;
        _PFX.Play();
        _animator.SetTrigger("Attack");
    }
    
    /// <summary>
    /// Replaces the hop loop with Stop. Stop waits one more _timeToMove, hides, then after
    /// _timeToHideSpikes deactivates this object and tells the wave it is finished.
    /// </summary>
    public void HideAndStopSpikes() {
        StopAllCoroutines();
        StartCoroutine(Stop());
    }

    /// <summary>
    /// Ends at once: clears _active, stops coroutines and deactivates the object without notifying
    /// the wave.
    /// </summary>
    public void StopSpikes() {
        Hidden();
        gameObject.SetActive(false);
    }
    
    IEnumerator Stop() {
        yield return new WaitForSeconds(_timeToMove);
        
        Hide();

        _active = false;

        yield return new WaitForSeconds(_timeToHideSpikes);
        
        gameObject.SetActive(false);
        
        _iceSpikeWave.FinishedSpikes();
    }
    
    private void Hidden() {
        _active = false;
        StopAllCoroutines();
    }
}
