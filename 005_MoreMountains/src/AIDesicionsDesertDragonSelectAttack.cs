/*
 * Lets the brain leave attack selection once it has spent at least _randomTime seconds in the
 * current state.
 */
using UnityEngine;

using MoreMountains.CorgiEngine;

public class AIDesicionsDesertDragonSelectAttack : MoreMountains.Tools.AIDecision
{
    [SerializeField]
    private AIDesertDragonArena _AIDesertDragonArena = default;

    public float AfterTimeMin = 1f;
    public float AfterTimeMax = 1f;
    protected float _randomTime;

    public override bool Decide()
    {
        // Without a brain there is no state time to compare, so the decision stays false.
        if (_brain == null)
        {
            return false;
        }

        // Both sides of this test compare the same value, so the result is simply whether the time
        // in the state has reached _randomTime.
        return _brain.TimeInThisState >= _randomTime && EvaluateTime();
    }

    protected virtual bool EvaluateTime()
    {
        if (_brain == null)
        {
            return false;
        }

        return _brain.TimeInThisState >= _randomTime;
    }

    public override void Initialization()
    {
        base.Initialization();
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
    }
}
