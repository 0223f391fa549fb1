/*
 * Controls a row of StormBeam lasers as a group. StartAttack turns each beam on with a shared
 * telegraph delay, and StopAttack turns them off either at once or gradually. DissolveStorm and
 * Restart act only while the object is active in the hierarchy. Restart deactivates the object one
 * second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GrandmasterHorizontalLasersController : MonoBehaviour
{
    [SerializeField] private StormBeam[] _laserBeamList;

    [SerializeField] private ParticleSystem _shadowStormParticlesSystem;

    /// <summary>
    /// Delay passed to every beam's TurnOn. SetTelegraphime replaces it for later attacks.
    /// </summary>
    [SerializeField] private float _telegraphTime = 1f;

    public StormBeam[] StormBeamList => _laserBeamList;

    public void SetTelegraphime(float telegraphTime)
    {
        _telegraphTime = telegraphTime;
    }

    public void StartStorm(){}

    public void SummonStorm(){}

    public void DissolveStorm()
    {
        StopAllLightning();
    }

    public void StartAttack()
    {
        for (int i = 0; i < _laserBeamList.Length; i++)
        {
            _laserBeamList[i].TurnOn(_telegraphTime);
        }
    }

    /// <summary>
    /// stopInmediately is passed unchanged to each beam's TurnOff.
    /// </summary>
    public void StopAttack(bool stopInmediately = false)
    {
        for (int i = 0; i < _laserBeamList.Length; i++)
        {
            _laserBeamList[i].TurnOff(stopInmediately);
        }
    }
    
    public void StopAttacks()
    {
    }

    private IEnumerator EndCommandAttack_Coroutine(float time)
    {
        yield return new WaitForSeconds(time);
    }
    
    private void StopAllLightning()
    {
        if (!gameObject.activeInHierarchy)
            return;

        for (int i = 0; i < _laserBeamList.Length; i++)
        {
            _laserBeamList[i].TurnOff(false);
        }
    }

    public void Restart()
    {
        // Returns early when the object is inactive, since StartCoroutine needs an active object.
        // StopAllCoroutines first cancels an earlier pending deactivation, so only the latest
        // one-second wait counts.
        if(!gameObject.activeInHierarchy)
            return;

        StopAllCoroutines();
        StopAttacks();
        StartCoroutine(SetInactive_Coroutine());
    }

    private IEnumerator SetInactive_Coroutine()
    {
        yield return new WaitForSeconds(1f);
        
        this.gameObject.SetActive(false);
    }
}
