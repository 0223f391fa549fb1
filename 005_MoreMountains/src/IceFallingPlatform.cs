/*
 * Drops a platform that a CorgiController stands on for too long, then brings it back. Entering
 * the trigger starts a per-frame coroutine that adds time to _timerCounter, shows the cracked
 * visuals at _timeBeforeCrack and disables the platform at _timeBeforeFall. Leaving starts a
 * second coroutine that zeroes the counter and restores normal visuals after _resetTimerTime, so
 * brief hops off keep the time already built up. Disabling hides both visual sets, turns off the
 * collider, plays particles and starts a respawn that fades the normal renderers in before the
 * collider returns. An AutoRespawn revive restores the platform at once.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class IceFallingPlatform : MonoBehaviour
{
    [SerializeField] private float _timeBeforeFall = 2f;
    [SerializeField] private float _timeBeforeCrack = 1f;
    [SerializeField] private float _respawnTime = 3f;
    [Tooltip("Time that has to pass after character leaves the platform for the fall timer to reset")]
    [SerializeField] private float _resetTimerTime = 2.5f;
    [SerializeField] private ParticleSystem _pfx;
    [SerializeField] private GameObject _normalVisuals;
    [SerializeField] private GameObject _crackedVisuals;
    [SerializeField] private SpriteRenderer[] _normalStateRenderers;
    [SerializeField] private float _fadeInTime = 0.25f;

    private Collider2D _collider2D;
    /// <summary>
    /// Seconds spent on the platform. It survives short exits and is zeroed only by ResetTimer.
    /// </summary>
    private float _timerCounter;
    private float _resetTimerCounter;
    
    private bool _isOnPlatform;
    private bool _isCracked;

    private AutoRespawn _autoRespawn;
    
    private Coroutine _StayOnPlaftormCoroutine;
    private Coroutine _respawnCoroutine;
    private Coroutine _timerResetCoroutine;


    protected virtual void Start()
    {
        Initialization();
    }

    protected virtual void Initialization()
    {
        _collider2D = GetComponent<Collider2D>();
        _autoRespawn = GetComponent<AutoRespawn>();
    }
    
    protected virtual void DisableFallingPlatform()
    {
        _normalVisuals.SetActive(false);
        _crackedVisuals.SetActive(false);
        _collider2D.enabled = false;
        _pfx.Play();
        
        if (_respawnCoroutine != null)
        {
            StopCoroutine(_respawnCoroutine);
        }
        
        _respawnCoroutine = StartCoroutine(Respawn_Coroutine());
        
        // Zeroing here makes the next visit count from the start.
        ResetTimer();
    }

    protected virtual IEnumerator Respawn_Coroutine()
    {
        // Waits the respawn time minus the fade, so the fade ends about _respawnTime after the
        // platform vanished. With 3 and 0.25, it waits 2.75 s and then fades for 0.25 s.
        yield return new WaitForSeconds(_respawnTime - _fadeInTime);

        // Renderers are made transparent before being enabled, so activating the normal visuals
        // does not flash them at full alpha.
        for (int i = 0; i < _normalStateRenderers.Length; i++)
        {
            var color = _normalStateRenderers[i].color;
            color.a = 0f;
            _normalStateRenderers[i].color = color;
            _normalStateRenderers[i].enabled = true;
            
        }
        
        _normalVisuals.SetActive(true);
        _crackedVisuals.SetActive(false);
        
        var timer = 0f;

        // Alpha is timer / _fadeInTime, so 0.125 s into a 0.25 s fade gives 0.5. The loop can stop
        // just short of 1, which Respawn then sets exactly. The collider stays off during the
        // fade.
        while (timer <= _fadeInTime)
        {
            for (int i = 0; i < _normalStateRenderers.Length; i++)
            {
                var color = _normalStateRenderers[i].color;
                color.a = Mathf.Lerp(0f, 1f, timer / _fadeInTime);
                _normalStateRenderers[i].color = color;   
            }
            
            timer += Time.deltaTime;
            
            yield return null;
        }
        
        Respawn();
        _respawnCoroutine = null;
    }

    protected virtual void Respawn()
    {
        _normalVisuals.SetActive(true);
        _crackedVisuals.SetActive(false);
        for (int i = 0; i < _normalStateRenderers.Length; i++)
        {
            var color = _normalStateRenderers[i].color;
            color.a = 1f;
            _normalStateRenderers[i].color = color;
            _normalStateRenderers[i].enabled = true;
        }
        _collider2D.enabled = true;
    }

    private IEnumerator StayOnPlatform_Coroutine()
    {
        // Ends when OnTriggerExit2D clears _isOnPlatform. The counter keeps its value for
        // TimerReset_Coroutine or a later re-entry.
        while (_isOnPlatform)
        {
            _timerCounter += Time.deltaTime;

            // With a crack time of 1 and a fall time of 2, the crack appears after 1 s of standing
            // and the fall happens at 2 s.
            if (_timerCounter >= _timeBeforeCrack && !_isCracked)
            {
                ShowCrack();
            }
            
            if (_timerCounter >= _timeBeforeFall)
            {
                ResetTimer();
                DisableFallingPlatform();
                _StayOnPlaftormCoroutine = null;
            }

            yield return null;
        }
    }

    private IEnumerator TimerReset_Coroutine()
    {
        yield return new WaitForSeconds(_resetTimerTime);
        
        ResetTimer();

        // Normal visuals come back only if the crack was showing, so a platform that has fallen
        // and is still waiting to respawn is not made visible early.
        if (_crackedVisuals.activeSelf)
        {
            _normalVisuals.SetActive(true);
        }
        
        _crackedVisuals.SetActive(false);
        _timerResetCoroutine = null;
    }

    private void ShowCrack()
    {
        _normalVisuals.SetActive(false);
        _crackedVisuals.SetActive(true);
    }

    private void ResetTimer()
    {
        _timerCounter = 0f;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Only colliders carrying a CorgiController count as standing on the platform.
        if (collider.GetComponent<CorgiController>() == null)
        {
            return;
        }

        _isOnPlatform = true;

        if (_timerResetCoroutine != null)
        {
            StopCoroutine(_timerResetCoroutine);
            _timerResetCoroutine = null;
        }
        
        // Only one counter loop runs at a time. The counter itself is not reset, so time builds up
        // across re-entries.
        if (_StayOnPlaftormCoroutine != null)
        {
            StopCoroutine(_StayOnPlaftormCoroutine);
        }

        _StayOnPlaftormCoroutine = StartCoroutine(StayOnPlatform_Coroutine());
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.GetComponent<CorgiController>() == null)
        {
            return;
        }

        _isOnPlatform = false;
        
        if (_timerResetCoroutine != null)
        {
            StopCoroutine(_timerResetCoroutine);
        }

        _timerResetCoroutine = StartCoroutine(TimerReset_Coroutine());
    }
    
    protected virtual void OnRevive()
    {
        ResetTimer();
        Respawn();
    }

    protected virtual void OnEnable()
    {
        if (gameObject.GetComponentNoAlloc<AutoRespawn>() != null)
            gameObject.GetComponentNoAlloc<AutoRespawn>().OnRevive += OnRevive;
    }

    protected virtual void OnDisable()
    {
        if (_autoRespawn != null)
        {
            _autoRespawn.OnRevive -= OnRevive;
        }
    }
}
