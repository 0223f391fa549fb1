/*
 * Sweeps a wave of lightning across the storm beams, one beam after another. PerformAction starts
 * one coroutine per beam, delayed by the beam's place in the sweep times _waveAttackTime. Each
 * coroutine turns its beam on with a one-second telegraph and turns it off LightningActiveTime
 * seconds later. SetAttack chooses the direction for the next entry. Leaving the state fades all
 * beams, and a restart also stops the pending coroutines.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class AIActionStormWaveAttack : AIAction
{
    [SerializeField] private AIDesertDragonArena _AIDesertDragonArena;

    [SerializeField] private ShadowStormController _shadowStormController;

    [SerializeField] private float LightningActiveTime = 1;
    [SerializeField] private float _waveAttackTime = 0.25f;
    [SerializeField] private bool _rightDirection;

    private StormBeam[] _stormBeamList;


    /// <summary>
    /// On Initialization, we grab the storm beam list
    /// </summary>
    protected override void Initialization()
    {
        base.Initialization();
        _stormBeamList = _shadowStormController.StormBeamList;
    }

    /// <summary>
    /// On PerformAction we make sure we can perform our attack, then we attack if that's the case
    /// </summary>
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            StartAttack(_rightDirection);
        }
        base.PerformAction();
    }

    /// <summary>
    /// Only the direction is stored, and it applies to the next PerformAction.
    /// </summary>
    public void SetAttack(bool rightDirection, float timeLength = 0)
    {
        _rightDirection = rightDirection;
    }


     private void StartAttack(bool rightDirection)
    {
        if (rightDirection)
        {
            WaveAttackRightDirection();
        }
        else
        {
            WaveAttackLeftDirection();
        }
    }


    private IEnumerator ActivateLightning_Coroutine(int index, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        _stormBeamList[index].TurnOn(1);
        yield return new WaitForSeconds(LightningActiveTime);
        _stormBeamList[index].TurnOff();
    }


    private void WaveAttackLeftDirection()
    {
        // Runs from index 0 up to Length - 3, leaving out the last two beams; with 6 beams and
        // 0.25 seconds, beams 0 to 3 start at 0, 0.25, 0.5 and 0.75 seconds.
        for (int i = 0; i < _stormBeamList.Length-2; i++)
        {
            StartCoroutine(ActivateLightning_Coroutine(i, i * _waveAttackTime));
        }

    }

    private void WaveAttackRightDirection()
    {
        int waveTimings = 0; 
        // Runs from index Length - 2 down to 0, leaving out only the last beam; with 6 beams, beam
        // 4 starts at once and beam 0 starts after 1 second.
        for (int i = _stormBeamList.Length- 2; i >= 0 ; i--)
        {
            StartCoroutine(ActivateLightning_Coroutine(i, waveTimings*_waveAttackTime));

            waveTimings++;
        }

    }




    public void StopAttack(bool stopInmediately = false)
    {
        for (int i = 0; i < _stormBeamList.Length; i++)
        {
                _stormBeamList[i].TurnOff(stopInmediately);
        }
    }

    public override void OnExitState()
    {
        StopAttack(false);
        base.OnExitState();
    }

    protected void OnRestart()
    {
        StopAllCoroutines();
        StopAttack(true); 
    }

    protected virtual void OnEnable()
    {
        _AIDesertDragonArena.OnRestartEvent += OnRestart;

    }

    /// <summary>
    /// On Disable, we unsubscribe from the restart event
    /// </summary>
    protected virtual void OnDisable()
    {
        _AIDesertDragonArena.OnRestartEvent -= OnRestart;
    }
}
