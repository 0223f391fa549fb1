/*
 * Drives a group of StaticLaserController beams as one repeating attack. StartAttack turns every
 * laser on with a telegraph delay. After _laserOnDuration seconds the lasers fade off, wait
 * _laserCooldown seconds, then turn on again with the same telegraph time. The on/off cycle
 * repeats until StopAttack stops it and switches all lasers off at once. _isAttacking stops a
 * repeated StartAttack from starting a second cycle.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;

public class MultipleLasersAttackController : MonoBehaviour
{
    [SerializeField] private StaticLaserController[] _lasersList;
    /// <summary>
    /// With the defaults and no telegraph, lasers are on for 5 seconds and off for 5, so the
    /// pattern repeats every 10 seconds. The duration timer starts at TurnOn, so any telegraph time
    /// counts inside it.
    /// </summary>
    [SerializeField] private float _laserOnDuration = 5.0f;
    [SerializeField] private float _laserCooldown = 5.0f;
    /// <summary>
    /// Saved so Cooldown_Coroutine reuses the telegraph delay of the attack that started the cycle.
    /// </summary>
    private float _currentTelegraphTime;
    private bool _isAttacking;
    private Coroutine beamActivationCoroutine;
    private Coroutine beamFadeInCoroutine;
    private Coroutine beamFadeOutCoroutine;
    
    public void Restart()
    {
        StopAttack();
        _isAttacking = false;
    }

    public void StopAttack()
    {
        _isAttacking = false;
        // Stops only this controller's duration and cooldown coroutines; each laser handles its
        // own fade through TurnOff.
        StopAllCoroutines();
        TurnOff();
    }

    public void StartAttack(float telegraphWaitTime = 0.0f)
    {
        if (_isAttacking)
        {
            return;
        }
        _isAttacking = true;
        TurnOn(telegraphWaitTime);
    }

    /// <summary>
    /// Passing false for turnOffAutomatically leaves the lasers on until TurnOff or StopAttack is
    /// called.
    /// </summary>
    public void TurnOn(float telegraphWaitTime = 0.0f, bool turnOffAutomatically = true)
    {
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound("grandmaster_five_lasers_activate", gameObject);
        }
        _currentTelegraphTime = telegraphWaitTime;
        for (int i = 0; i< _lasersList.Length; i++)
        {
            _lasersList[i].TurnOn(telegraphWaitTime);
        }

        if (turnOffAutomatically)
        {
            StartCoroutine(LaserDuration_Coroutine(_laserOnDuration));
        }
    }

    /// <summary>
    /// True cuts each beam at once, while false lets each one fade over its own fade time. The
    /// sound plays on every call, including from StopAttack and Restart.
    /// </summary>
    public void TurnOff(bool turnOffInmediately = true)
    {
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound("grandmaster_laser_deactivate", gameObject);
        }
        
        for (int i = 0; i < _lasersList.Length; i++)
        {
            _lasersList[i].TurnOff(turnOffInmediately);
        }
    }

    IEnumerator Cooldown_Coroutine()
    {
        yield return new WaitForSeconds(_laserCooldown);
        TurnOn(_currentTelegraphTime);
    }
    
    IEnumerator LaserDuration_Coroutine(float duration)
    {
        yield return new WaitForSeconds(duration);
        // After this fade, the cooldown coroutine turns the lasers back on, which starts a new
        // duration timer and closes the loop.
        TurnOff(false);
        StartCoroutine(Cooldown_Coroutine());
    }
    
}
