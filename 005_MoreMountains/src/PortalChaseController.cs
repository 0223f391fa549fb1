/*
 * Drives a chase in which a shadow area rises toward the player and sinks back once the chase is
 * won. StartMovement turns on the collider and starts a climb that runs every frame. Retreat stops
 * the climb, moves the area downward until StopMovement or Disable is called, and grants an
 * unlockable and achievement progress. Between OnEnable and OnDisable it listens to CorgiEngine
 * events and answers PlayerDeath with Restart. Half a second later, Restart puts the area back at
 * _startPosition, hidden, with the cutscene trigger on again.
 */
using System.Collections;
using JALVIBEX.ConsoleManagers.Achievements;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class PortalChaseController : MonoBehaviour, MMEventListener<CorgiEngineEvent> {
    [Space]
    [SerializeField] private float _originalSpeed = 0.5f;
    [SerializeField] private float _speedDistanceMultiplier = 2f;
    [SerializeField] private float _minDistanceForMultiplier = 3f;
    
    [SerializeField] private Transform _startPosition;
    
    [SerializeField] private GameObject _shadowMovingArea;
    [SerializeField] private GameObject _cutsceneTrigger;
    [SerializeField] private GameObject _collider;

    private float _movementSpeed;

    private bool _movingActive;
    
    private bool _isChaseEnabled;
    
    private void OnEnable() {
        this.MMEventStartListening<CorgiEngineEvent>();

        _isChaseEnabled = true;
        
        _cutsceneTrigger.SetActive(true);
    }

    private void OnDisable() {
        this.MMEventStopListening<CorgiEngineEvent>();

        _isChaseEnabled = false;
    }

    public void StartMovement() {
        _collider.SetActive(true);

        // The speed starts at base here, and Movement_Coroutine adjusts it every frame.
        _movementSpeed = _originalSpeed;
        _movingActive = true;
        _shadowMovingArea.SetActive(true);
        StartCoroutine(Movement_Coroutine());
    }

    public void StopMovement() {
        _movingActive = false;
        
        StopAllCoroutines();
    }

    public void Retreat() {
        StopMovement();
        
        // StopMovement cleared _movingActive, so it is set again here to keep Retreat_Coroutine
        // looping.
        _movingActive = true;
    
        _collider.SetActive(false);
        
        StartCoroutine(Retreat_Coroutine());

        // Every call posts the unlockable event and one unit of achievement progress, so calling
        // Retreat twice counts twice.
        MMEventManager.TriggerEvent(new UnlockablesEvent("General", UnlockableEventType.Simple, true, 1));
        AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.NO_UNAUTHORIZED_ENTRY_ALLOWED, 1);
    }

    public void Restart() {
        Debug.Log("restart");
        
        // StopMovement halts every running coroutine first, so Restart_Coroutine is the only one
        // left running.
        StopMovement();
        StartCoroutine(Restart_Coroutine());
    }

    public void Disable() {
        StopMovement();
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves down at six times the base speed, scaled by Time.deltaTime. For example, base 0.5
    /// gives 3 units per second.
    /// </summary>
    private IEnumerator Retreat_Coroutine() {
        _movementSpeed = _originalSpeed;
        while (_movingActive) {
            _shadowMovingArea.transform.position -= new Vector3(0, 6f * _movementSpeed * Time.deltaTime, 0);
            
            yield return null;
        }

        yield return null;
    }
    
    public IEnumerator Restart_Coroutine() {
        yield return new WaitForSeconds(0.5f);
        
        _cutsceneTrigger.SetActive(true);
        _collider.SetActive(false);
        _shadowMovingArea.SetActive(false);
        _shadowMovingArea.transform.position = _startPosition.position;
    }

    /// <summary>
    /// PlayerDeath is the only event type handled, and all others are ignored.
    /// </summary>
    public void OnMMEvent(CorgiEngineEvent corgiEngineEvent) {
        switch (corgiEngineEvent.EventType) {
            case CorgiEngineEventTypes.PlayerDeath:
                Restart();
                break;
        }
    }

    /// <summary>
    /// While BGLevelManager reports a time freeze, the area holds still and the loop just waits a
    /// frame. Otherwise the area speeds up when the first player's y is more than
    /// _minDistanceForMultiplier away, above or below. For example, base 0.5 times 2 gives 1 unit
    /// per second beyond 3 units, and 0.5 within that distance.
    /// </summary>
    private IEnumerator Movement_Coroutine() {
        _movementSpeed = _originalSpeed;
        while (_movingActive) {
            if (BGLevelManager.Instance != null && BGLevelManager.Instance.IsTimeFreezeActivated) {
                yield return null;
            }
            else {
                if (Mathf.Abs(LevelManager.Instance.Players[0].gameObject.transform.position.y - _shadowMovingArea.transform.position.y) > _minDistanceForMultiplier) {
                    _movementSpeed = _originalSpeed * _speedDistanceMultiplier;
                }
                else {
                    _movementSpeed = _originalSpeed;
                }
                
                _shadowMovingArea.transform.position = new Vector3(
                    _shadowMovingArea.transform.position.x, _shadowMovingArea.transform.position.y + _movementSpeed * Time.deltaTime,
                    _shadowMovingArea.transform.position.z);

                yield return null;
            }
        }

        yield return null;
    }
}
