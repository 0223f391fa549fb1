/*
 * Signals once that the chase dragon's trigger has touched a collider that carries a
 * DesertDragonEndChaseTrigger component. The contact sets a flag, and the next Decide call returns
 * true and clears it.
 */
using UnityEngine;

using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class AIDecisionDragonChaseReachEnd : AIDecision
{
    [SerializeField]
    private AIDesertDragonChase _AIDesertDragonChase = default;

    private bool _reachedEnd;

    public override void Initialization()
    {
        _reachedEnd = false;
    }

    public override bool Decide()
    {
        return CheckPathEnd();
    }

    protected bool CheckPathEnd()
    {
        // Read-and-clear, so reaching the end drives one transition.
        if (_reachedEnd)
        {
            _reachedEnd = false;
            return true;
        }
        return false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!_AIDesertDragonChase.IsEnabled)
        {
            return;
        }
        // Uses Unity's object-to-bool conversion: a missing component counts as false, so other
        // colliders are ignored.
        if (collision.GetComponent<DesertDragonEndChaseTrigger>())
        {
            _reachedEnd = true;
        }
    }
}
