/*
 * Drops a falling ice block on the configured side once the player has stood in this trigger for
 * _timeToTrigger seconds, and drops another every _timeToTrigger seconds while the player stays.
 * Entering starts a per-frame ground timer, and leaving swaps it for a cooldown timer. The two
 * timers share _timeOnGround and _coolDownTime, so a short absence pauses the count and only an
 * absence of at least _cooldownTime restarts it from zero. Reset, hooked to the boss's
 * OnRestartEvent, zeroes the counts and flags.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class RavenBossForceSidesAttackTrigger : MonoBehaviour
{
    
    public enum IceBlockPosition
    {
        Left,
        Right
    }

    [SerializeField] private AIIceRavenBoss _iceRavenBossWrapper;
    [SerializeField] private RavenBossIceBlockFallingController _iceBlockFallingController;
    [SerializeField] private IceBlockPosition _iceBlockPosition;

    [SerializeField] private float _cooldownTime = 4;
    [SerializeField] private float _timeToTrigger = 10;

    private float _timeOnGround;
    private float _coolDownTime;
    private bool _attackTriggered;
    private bool _cooldownExpired;
    
    private Coroutine _cooldownCoroutine;
    private Coroutine _onGroundTimerCoroutine;
    
    public void OnTriggerEnter2D(Collider2D collision)
    {
        var character = collision.gameObject.GetComponent<Character>();
        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            // Returning before the cooldown ends stops it and keeps _timeOnGround, so the count
            // resumes: with the defaults, 7 seconds on, 2 off, then 3 more seconds drops a block.
            if (_cooldownCoroutine != null)
            {
                StopCoroutine(_cooldownCoroutine);
                _cooldownCoroutine = null;
                _coolDownTime = 0;
            }

            // After a full cooldown the ground count starts over from zero, so the player again
            // needs the whole _timeToTrigger.
            if (_cooldownExpired)
            {
                _timeOnGround = 0f;
                _cooldownExpired = false;
            }

            if (_onGroundTimerCoroutine != null)
            {
                StopCoroutine(_onGroundTimerCoroutine);
            }
            _onGroundTimerCoroutine = StartCoroutine(OnGroundTimer_Coroutine());
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        var character = collision.gameObject.GetComponent<Character>();
        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            if (_onGroundTimerCoroutine != null)
            {
                StopCoroutine(_onGroundTimerCoroutine);
                _onGroundTimerCoroutine = null;
            }

            if (_cooldownCoroutine != null)
            {
                StopCoroutine(_cooldownCoroutine);
            }
            _cooldownCoroutine = StartCoroutine(CooldownTimer_Coroutine());
        }
    }

    public void OnEnable()
    {
        _iceRavenBossWrapper.OnRestartEvent += Reset;
    }

    public void OnDisable()
    {
        _iceRavenBossWrapper.OnRestartEvent -= Reset;
    }

    private System.Collections.IEnumerator CooldownTimer_Coroutine()
    {
        var exitTimer = false;
        while (!exitTimer)
        {
            // Adds frame time until _cooldownTime is reached, then marks the cooldown expired so
            // that the next entry restarts the ground count.
            _coolDownTime += Time.deltaTime;
            if (_coolDownTime >= _cooldownTime)
            {
                exitTimer = true;
            }
            yield return null;
        }

        _cooldownExpired = true;
        _attackTriggered = false;
        yield return null;
    }
    
    private System.Collections.IEnumerator OnGroundTimer_Coroutine()
    {
        var exitTimer = false;
        while (!exitTimer)
        {
            // Time accumulates only while the player is inside; the check follows the addition, so
            // the block falls on the frame after the total reaches _timeToTrigger.
            _timeOnGround += Time.deltaTime;
            if (_timeOnGround >= _timeToTrigger)
            {
                exitTimer = true;
            }
            yield return null;
        }

        _attackTriggered = true;
        _iceBlockFallingController.SpawnFallingIceBlock(_iceBlockPosition);
        // ResetTimer zeroes the counts and starts a fresh ground timer, which is what repeats the
        // drop for as long as the player stays.
        ResetTimer();
        yield return null;
    }

    private void ResetTimer()
    {
        _timeOnGround = 0f;
        _coolDownTime = 0f;
        _attackTriggered = false;
        _cooldownExpired = false;
        
        if (_onGroundTimerCoroutine != null)
        {
            StopCoroutine(_onGroundTimerCoroutine);
        }
        _onGroundTimerCoroutine = StartCoroutine(OnGroundTimer_Coroutine());

    }
    
    /// <summary>
    /// Unlike ResetTimer, Reset only clears values; any timer coroutine already running carries on
    /// counting from zero.
    /// </summary>
    private void Reset()
    {
        _timeOnGround = 0f;
        _coolDownTime = 0f;
        _attackTriggered = false;
        _cooldownExpired = false;
    }

}
