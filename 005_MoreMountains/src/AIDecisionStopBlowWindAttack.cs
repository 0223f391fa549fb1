/*
 * Returns true once every _timeToChangeState seconds of time spent in Decide calls, which ends the
 * wind attack after a fixed duration.
 */
using UnityEngine;
using MoreMountains.Tools;

public class AIDecisionStopBlowWindAttack : AIDecision
{
    [SerializeField]
    private AIDesertDragonArena _AIDesertDragonArena = default;
    [SerializeField]
    private float _time;
    [SerializeField]
    private float _timeToChangeState = 5f;

    public override void Initialization()
    {
    }

    public override bool Decide()
    {
        return CheckTimeToChangeState();
    }

    private bool CheckTimeToChangeState()
    {
        // Time only counts on frames when the brain evaluates this decision.
        _time += Time.deltaTime;

        if (_time >= _timeToChangeState)
        {
            // The counter resets only when it fires. With the default of 5, the sixth second
            // starts a fresh count from zero.
            _time = 0f;
            return true;
        }
        return false;
    }
}
