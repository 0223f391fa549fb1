/*
 * Runs a repeating charge-and-burst attack. StartCharging begins a coroutine that ramps the
 * charging particle emission, the shield light's intensity and its radius over _chargingTime.
 * Explode then plays a sound and a burst effect, grows the circular damage collider, and
 * immediately starts charging again. The cycle repeats until Stop or Restart halts every
 * coroutine, stops both particle systems and hides the collider. The charge and the collider
 * growth are separate coroutines, so a new charge begins while the previous wave is still
 * expanding.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class GrandmasterUltimateAttackController : MonoBehaviour
{
    [SerializeField] private ParticleSystem _chargingUltimatePFX;
    [SerializeField] private ParticleSystem _UltimateBurstPFX;
    [SerializeField] private float _minEmissionRateChargingPFX;
    [SerializeField] private float _maxEmissionRateChargingPFX;
    /// <summary>
    /// Length of one charge in seconds. The loop reads this field every frame, so SetChargingTime
    /// also affects a charge that is already running.
    /// </summary>
    [SerializeField] private float _chargingTime = 25.0f;
    [SerializeField] private float _colliderMovementSpeed = 1.0f;
    /// <summary>
    /// Nominal duration of the collider growth. The real duration is _colliderScalingTime /
    /// _colliderMovementSpeed: 2 / 1 = 2 seconds with the defaults, or 1 second if the speed is 2.
    /// </summary>
    [SerializeField] private float _colliderScalingTime= 2.0f;
    [SerializeField] private float _damageColliderFinalScale = 30.0f;
    [SerializeField] private CircleCollider2D _waveDamageCollider;
    
    [Header("LightSettings")]
    [SerializeField] private float _startLightIntensity = 0.5f;
    [SerializeField] private float _finalLightIntensity = 1.5f;
    [SerializeField] private float _startLightSize = 0.7f;
    [SerializeField] private float _finalLightSize = 1.5f;
    [SerializeField] private UnityEngine.Experimental.Rendering.Universal.Light2D _energyShieldLight2D;
    
    public void SetChargingTime(float time)
    {
        _chargingTime = time;
    }
    
    public void StartCharging()
    {
        StartCoroutine(ChargingAttack_Coroutine());
    }

    public void Stop()
    {
        StopAllCoroutines();
        _chargingUltimatePFX.Stop(true);
        _UltimateBurstPFX.Stop(true);
        _waveDamageCollider.gameObject.SetActive(false);
    }

    IEnumerator ChargingAttack_Coroutine()
    {
        float timer = 0.0f;
        // The emission module is a handle onto the particle system, so setting rateOverTime
        // through it changes the live system.
        var emission = _chargingUltimatePFX.emission;
        emission.rateOverTime = _minEmissionRateChargingPFX;
        _chargingUltimatePFX.Play();

        while (timer < _chargingTime)
        {
            // The fraction timer / _chargingTime runs from 0 toward 1. For example, 12.5 seconds
            // into a 25 second charge gives the midpoint of the rate range, and the light settings
            // follow the same way.
            float newEmissionValue = Mathf.Lerp(_minEmissionRateChargingPFX, _maxEmissionRateChargingPFX, timer / _chargingTime);
            emission.rateOverTime = newEmissionValue;
            _energyShieldLight2D.intensity = Mathf.Lerp(_startLightIntensity, _finalLightIntensity, timer / _chargingTime);
            _energyShieldLight2D.pointLightOuterRadius = Mathf.Lerp(_startLightSize, _finalLightSize, timer / _chargingTime);
            timer += Time.deltaTime;
            yield return null;
        }
        
        // Explode restarts charging itself, so this coroutine ends while a new one begins.
        Explode();
    }

    private void Explode()
    {
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound("grandmaster_time_pulse", gameObject);
        }
        _chargingUltimatePFX.Stop(true);
        _UltimateBurstPFX.Play(true);
        StartCoroutine(DamageCollider_Coroutine());
        
        StartCharging();
    }

    IEnumerator DamageCollider_Coroutine()
    {
        // Reset to unit scale so each wave starts small, even if an earlier wave was cut off
        // mid-growth.
        _waveDamageCollider.gameObject.transform.localScale = Vector3.one;
        _waveDamageCollider.gameObject.SetActive(true);
        float timer = 0.0f;

        while (timer < _colliderScalingTime)
        {
            
            // The timer advances by speed-scaled time, and growth ends when it reaches
            // _colliderScalingTime.
            timer += _colliderMovementSpeed * Time.deltaTime;
            // Scale goes from 1 to _damageColliderFinalScale; with the default 30, halfway through
            // gives 15.5.
            float newScale = Mathf.Lerp(1, _damageColliderFinalScale, timer / _colliderScalingTime);
            _waveDamageCollider.gameObject.transform.localScale = Vector3.one * newScale;
            yield return null;
        }
        
        _waveDamageCollider.gameObject.SetActive(false);
    }
    
    public void Restart()
    {
        Stop();
    }
    
    
}
