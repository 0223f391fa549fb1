/*
 * Runs one ice spike wave that travels from a start x to an end x. StartSpikes places the visuals
 * one after another, each _spikesOffset further in the attack direction, and each visual then hops
 * forward on its own. Every time a visual's spikes appear, MoveDamageCollider moves the single
 * damage object there and counts one step. When the count passes the number of steps between start
 * and end, the wave stops spawning and ends the first two visuals, and the visual told to hide and
 * stop later calls FinishedSpikes. SetAttackSettings and SetMovementTime take effect only on the
 * next StartSpikes.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;

public class IceSpikesWave : MonoBehaviour
{
    [SerializeField] private IceSpikesWaveVisual[] _spikesVisuals;
    [SerializeField] private GameObject _damageObject;
    
    [SerializeField] private float _timeToSpawnSpikes = 0.1f;
    [SerializeField] private float _timeToHideSpikes = 0.1f;

    [SerializeField] private float _delay = 0.3f;

    [SerializeField] private float _endPositionOffset = 0.5f;
    [SerializeField] private float _spikesOffset;

    [SerializeField] private float _timeToMove;

    private bool _attackRightDirection = true;
    private bool _reachedEnd;

    private Vector3 _startPosition;
    private Vector3 _endPosition;

    private int numberOfSteps;

    private int currentStep;

    private Coroutine SpawnSpikesVisualsCoroutine;

    public void SetAttackSettings(Vector3 startPosition, Vector3 endPosition, bool attackRightDirection) {
        _startPosition = startPosition;
        _endPosition = endPosition;
        _attackRightDirection = attackRightDirection;
    }
    
    public void SetMovementTime(float time) {
        _timeToMove = time;
    }
    
    public void StartSpikes() {
        _reachedEnd = false;
        currentStep = 0;
        
        _damageObject.SetActive(false);
        gameObject.SetActive(true);
        
        SpawnSpikesVisualsCoroutine = StartCoroutine(SpawnIceSpikesVisuals(_startPosition));

        // The step count is the whole number of offsets between start and end x. For example,
        // start 0, end 5 and offset 0.5 give 10.
        numberOfSteps = (int)(Mathf.Abs(_startPosition.x - _endPosition.x) / _spikesOffset);
    }

    /// <summary>
    /// Each visual i is placed at start x plus or minus i times the offset, with _timeToSpawnSpikes
    /// between placements. For example, offset 0.5 going left from x 3 gives 3, 2.5 and 2.
    /// </summary>
    IEnumerator SpawnIceSpikesVisuals(Vector3 position) {
        float delay = _timeToSpawnSpikes;
        
        for (int i = 0; i < _spikesVisuals.Length; i++) {
            if (_attackRightDirection) {
                SpawnIceSpikesInPosition(_spikesVisuals[i], new Vector3(_startPosition.x + i * _spikesOffset, _startPosition.y, _startPosition.z));
            }
            else {
                SpawnIceSpikesInPosition(_spikesVisuals[i], new Vector3(_startPosition.x - i * _spikesOffset, _startPosition.y, _startPosition.z));
            } 
            
            yield return new WaitForSeconds(delay);
        }
        
    }

    /// <summary>
    /// Only x and z follow the spikes, and the damage object keeps its own y. Each call counts one
    /// step, and the wave ends on the first call where currentStep exceeds numberOfSteps, so with
    /// 10 steps the 11th call stops it.
    /// </summary>
    public void MoveDamageCollider(Vector3 position) {
        _damageObject.SetActive(true);
        
        _damageObject.transform.position = new Vector3(position.x, _damageObject.transform.position.y, position.z);
        
        currentStep += 1;
        if (currentStep > numberOfSteps) {
            _reachedEnd = true;
            StopSpikesReachedEnd();
            // Reset here as well as in StartSpikes, so each wave counts from zero.
            currentStep = 0;
        }
    }

    /// <summary>
    /// Deactivating the wave object also halts any coroutines still running on it.
    /// </summary>
    public void FinishedSpikes() {
        gameObject.SetActive(false);
    }

    private void SpawnIceSpikesInPosition(IceSpikesWaveVisual iceSpikesVisuals, Vector3 position) {
        iceSpikesVisuals.transform.position = position;
        iceSpikesVisuals.SetValues(_spikesOffset * 2, _timeToMove, _timeToSpawnSpikes, _timeToHideSpikes, _attackRightDirection, this);
        iceSpikesVisuals.Spawn(position);
    }

    /// <summary>
    /// Stops the spawn loop, then picks the visual furthest along the attack direction (greater x
    /// when going right, smaller x when going left). That visual hides after a delay and finishes
    /// the wave, while the other is switched off at once. At least two visuals are required.
    /// </summary>
    private void StopSpikesReachedEnd() {
        StopCoroutine(SpawnSpikesVisualsCoroutine);
        SpawnSpikesVisualsCoroutine = null;

        if (_attackRightDirection) {
            if (_spikesVisuals[0].transform.position.x > _spikesVisuals[1].transform.position.x) {
                
                _spikesVisuals[0].HideAndStopSpikes();
                _spikesVisuals[1].StopSpikes();
                
            } else {
                
                _spikesVisuals[1].HideAndStopSpikes();
                _spikesVisuals[0].StopSpikes();
                
            }
        }
        else {
            if (_spikesVisuals[0].transform.position.x < _spikesVisuals[1].transform.position.x) {
                
                _spikesVisuals[0].HideAndStopSpikes();
                _spikesVisuals[1].StopSpikes();
                
            } else {
                
                _spikesVisuals[1].HideAndStopSpikes();
                _spikesVisuals[0].StopSpikes();
                
            }
            
        }
    }

    private void FinishAttack() {
        gameObject.SetActive(false);
    }
}
