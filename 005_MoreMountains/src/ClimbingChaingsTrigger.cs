/*
 * Measures how long the player stays inside the chains area and, after _timeToTrigger seconds in
 * total, latches the boss's player-on-chains status. Entering starts the on-chains timer. Leaving
 * stops it and starts a cooldown. Time spent inside is kept if the player returns before the
 * cooldown ends and is cleared if they return after it. Reset is subscribed to the boss's
 * OnRestartEvent while this component is enabled.
 */
using MoreMountains.CorgiEngine;
using System.Collections;
using UnityEngine;

public class ClimbingChaingsTrigger : MonoBehaviour
{
    [SerializeField] private float _cooldownTime = 4f;
    [SerializeField] private float _timeToTrigger = 2f;
    [SerializeField] private AITormentorBoss _tormentorWrapper;

    private bool _isOnChains;
    public bool IsOnChains()
    {
        return _isOnChains;
    }

    private float _timeOnChains = 0f;

    private float _coolDownTime = 0f;

    private bool _attackTriggered;
    private bool _cooldownExpired;

    private Coroutine _cooldownCoroutine;
    private Coroutine _onChainsTimerCoroutine;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        Character character = collision.gameObject.GetComponent<Character>();

        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            StartTimers();
        }
    }

    /// <summary>
    /// Cancelling a running cooldown zeroes its elapsed time, but the on-chains time is zeroed only
    /// if a cooldown has fully expired. With the defaults (2s to trigger, 4s cooldown): the player
    /// stays 1.5s, leaves and returns after 3s, so the timer resumes at 1.5 and fires after 0.5s
    /// more. If they were away 4s or longer, it starts again from 0.
    /// </summary>
    private void StartTimers()
    {
        if (_cooldownCoroutine != null)
        {
            StopCoroutine(_cooldownCoroutine);
            _cooldownCoroutine = null;
            _coolDownTime = 0;
        }
         
        if (_cooldownExpired)
        {
            _timeOnChains = 0;
            _cooldownExpired = false;
        }

        if (_onChainsTimerCoroutine != null)
        {
            StopCoroutine(_onChainsTimerCoroutine);
        }

        _onChainsTimerCoroutine = StartCoroutine(OnChainsTimer_Coroutine());
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        Character character = collision.gameObject.GetComponent<Character>();

        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _isOnChains = true;

            // Once the attack has fired while the player is still inside, everything is reset and
            // the timers restart. Another full _timeToTrigger must pass before it fires again. The
            // boss's latched status is not cleared here.
            if (_attackTriggered)
            {
                if (_onChainsTimerCoroutine != null)
                {
                    StopCoroutine(_onChainsTimerCoroutine);
                    _onChainsTimerCoroutine = null;
                }

                if (_cooldownCoroutine != null)
                {
                    StopCoroutine(_cooldownCoroutine);
                    _cooldownCoroutine = null;
                }

                Reset();
                StartTimers();
            }
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        Character character = collision.gameObject.GetComponent<Character>();

        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _isOnChains = false;
           
            if (_onChainsTimerCoroutine != null)
            {
                StopCoroutine(_onChainsTimerCoroutine);
                _onChainsTimerCoroutine = null;
            }

            if (_cooldownCoroutine != null) StopCoroutine(_cooldownCoroutine);

            // Any earlier cooldown is stopped first, so only one cooldown runs at a time.
            _cooldownCoroutine = StartCoroutine(CooldownTimer_Coroutine());
        }
    }

    public void OnEnable()
    {
        _tormentorWrapper.OnRestartEvent += Reset;
    }

    public void OnDisable()
    {
        _tormentorWrapper.OnRestartEvent -= Reset;
    }

    IEnumerator CooldownTimer_Coroutine()
    {
        bool exitTimer = false;

        while (!exitTimer)
        {
            // Elapsed time is added each frame. It is kept in a field so StartTimers can zero it.
            _coolDownTime += Time.deltaTime;

            if (_coolDownTime >= _cooldownTime)
            {
                exitTimer = true;
            }

            yield return null;
        }

        // On expiry, the next entry restarts the on-chains time from zero and the attack flag is
        // cleared.
        _cooldownExpired = true;
        _attackTriggered = false;

        yield return null;
    }

    IEnumerator OnChainsTimer_Coroutine()
    {
        bool exitTimer = false;

        while (!exitTimer)
        {
            // Accumulates across visits. StartTimers and Reset are the only places that zero it.
            _timeOnChains += Time.deltaTime;

            if (_timeOnChains >= _timeToTrigger)
            {
                exitTimer = true;
            }

            yield return null;
        }

        _attackTriggered = true;
        _tormentorWrapper.SetPlayerOnChainsStatus(true);
        yield return null;
    }

    /// <summary>
    /// Clears both timers and both flags. It does not stop running coroutines or touch the boss's
    /// status.
    /// </summary>
    void Reset()
    {
        _timeOnChains = 0;
        _coolDownTime = 0;
        _attackTriggered = false;
        _cooldownExpired = false;
    }
}
