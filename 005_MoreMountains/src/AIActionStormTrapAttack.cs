/*
 * Turns on every storm beam except one run of _numberOfInactiveBeams consecutive beams, placed at
 * random. Beams before and after that gap get TurnOn with the telegraph time. Leaving the state
 * fades all beams, and a restart turns them off at once.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class AIActionStormTrapAttack : AIAction
{
    [SerializeField] private AIDesertDragonArena _AIDesertDragonArena;

    [SerializeField] private ShadowStormController _shadowStormController;
    [SerializeField] private int _numberOfInactiveBeams = 5;
    private StormBeam[] _stormBeamList;


    private float _lightningActiveTime = 1;
    private float _telegraphTime = 1;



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
            StartAttack();
        }
        base.PerformAction();
    }

    public void SetTimeLenght(float timeLength, float telegraphTimeLength)
    {
        if (timeLength > 0)
        {
            _lightningActiveTime = timeLength;
            _telegraphTime = telegraphTimeLength;
        }
    }

    private void StartAttack()
    {
        // The int overload of Random.Range excludes its maximum, so the gap starts between 1 and
        // Length - inactive - 4. This range has more than one value only when the list is longer
        // than inactive + 5. With 12 beams and 5 inactive the start is 1 to 3, and a roll of 2
        // lights 0 and 1, leaves 2 to 6 off and lights 7 to 11. At least one beam before the gap
        // and four after it stay lit.
        int numberOfNotNonActive = Random.Range(1, _stormBeamList.Length - (_numberOfInactiveBeams + 3));

        for (int i = 0; i < numberOfNotNonActive; i++)
        {
            _stormBeamList[i].TurnOn(_telegraphTime);
        }

        for (int i = numberOfNotNonActive+ _numberOfInactiveBeams; i < _stormBeamList.Length; i++)
        {
            _stormBeamList[i].TurnOn(_telegraphTime);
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
