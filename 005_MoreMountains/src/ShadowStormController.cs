using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Class to handle all of the storm attack actions
/// </summary>
public class ShadowStormController : MonoBehaviour
{
    /// <summary>
    /// Array of the storm beams
    /// </summary>
    public StormBeam[] StormBeamList => _stormBeamList;
    
    #region Serialized references

    [SerializeField]
    private StormBeam[] _stormBeamList;

    [SerializeField]
    private AIBrain _AIbrain;

    [SerializeField]
    private PlayableDirector _summonStormTimeline;

    [SerializeField]
    private AIActionStormWaveAttack _AIActionWaveAttack;

    [SerializeField]
    private AIActionStormSimpleAttack _AIActionSimpleAttack;

    [SerializeField]
    private AIActionStormAlternateAttack _AIActionAlternateAttack;
    [SerializeField]
    private AIActionStormTrapAttack _AIActiontrapAttack;

    [SerializeField]
    private ParticleSystem _shadowStormParticlesSystem;

    #endregion
    
    /// <summary>
    /// Enables the behavior tree of the storms attack and spawns the raining particle effects
    /// </summary>
    public void StartStorm()
    {
        _AIbrain.enabled = true;
        _shadowStormParticlesSystem.Play();
        _AIbrain.SetBrainActive();
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("thunder_loop_start", gameObject);
        }
    }

    public void SummonStorm()
    {
        _summonStormTimeline.Play();
    }

    /// <summary>
    /// Stop the actions of the Behavior tree and stops all lightning
    /// </summary>
    public void DissolveStorm()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("thunder_loop_stop", gameObject);
        }
        _AIbrain.SetBrainInactive();
        _AIbrain.enabled = false;
        StopAllLightning();
        _shadowStormParticlesSystem.Stop();
    }

    /// <summary>
    /// Interrupts the actions of the selector behavior tree and sends a command to start a specified attack,
    /// over a period of time specified
    /// </summary>
    /// <param name="attack">attack mode to play</param>
    /// <param name="timeLength">time until it goes back to the selector type of behavior</param>
    public void CommandAttack(StormAttackModes attack, float timeLength = 0f, float telegraphTimeLength = 0f)
    {
        // Returns the brain to Idle after timeLength seconds; with the default of 0 this happens
        // on the next frame. Only the Alternate, Simple and Trap modes use telegraphTimeLength.
        StartCoroutine(EndCommandAttack_Coroutine(timeLength));
        
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("thunder_loop_start", gameObject);
        }
        switch (attack)
        {
            case StormAttackModes.WaveLeftDirection:
                // false selects a leftward wave and true a rightward one.
                _AIActionWaveAttack.SetAttack(false);
                _AIbrain.TransitionToState("WaveAttack");
                break;
            case StormAttackModes.WaveRightDirection:
                _AIActionWaveAttack.SetAttack(true);
                _AIbrain.TransitionToState("WaveAttack");
                break;
            case StormAttackModes.Alternate:
                _AIActionAlternateAttack.SetTimeLenght(timeLength, telegraphTimeLength);
                _AIbrain.TransitionToState("AlternateAttack");
                break;
            case StormAttackModes.Simple:
                _AIActionSimpleAttack.SetTimeLenght(timeLength, telegraphTimeLength);
                _AIbrain.TransitionToState("SimpleAttack");
                break;
            case StormAttackModes.Trap:
                _AIActiontrapAttack.SetTimeLenght(timeLength, telegraphTimeLength);
                _AIbrain.TransitionToState("TrapAttack");
                break;
        }
    }

    /// <summary>
    /// Manual interruption of the storms attack, in case it is still on the selector behavior loop
    /// </summary>
    public void StopAttacks()
    {
        // Only an active, enabled brain is sent back to Idle, so the stop sound does not play when
        // the storm is already off.
        if (_AIbrain.isActiveAndEnabled && _AIbrain.BrainActive)
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound("thunder_loop_stop", gameObject);
            }
            _AIbrain.TransitionToState("Idle");
        }
    }

    private IEnumerator EndCommandAttack_Coroutine(float time)
    {
        yield return new WaitForSeconds(time);
        _AIbrain.TransitionToState("Idle");
    }

    private void StopAllLightning()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        //turn off lightning and stop it's respective sound
        for (int i = 0; i < _stormBeamList.Length; i++)
        {
            // Every beam is turned off, whichever attack was running.
            _stormBeamList[i].TurnOff(false);
        }
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("lightning_bolt_stop", gameObject);
        }
        //stoping storm sound, be it wave or ambient
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("thunder_loop_stop", gameObject);
        }
    }

    public void Restart()
    {
        // StartCoroutine fails on an inactive object, so a storm that is already off is left as it
        // is.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // Cancels any pending return to Idle from CommandAttack before the delayed deactivation
        // starts.
        StopAllCoroutines();
        _AIbrain.enabled = false;
        _AIbrain.SetBrainInactive();
        StopAttacks();
        _summonStormTimeline.Stop();
        StartCoroutine(SetInactive_Coroutine());

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.StopAllSoundsOnGameObject(gameObject);
        }
    }

    private IEnumerator SetInactive_Coroutine()
    {
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }
}
