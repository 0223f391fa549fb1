using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A brain action whose PerformAction calls the base method and then CanPerformAction, discarding
/// the returned value.
/// </summary>
public class AIActionSpawnDesertDragonChase : AIAction
{
    [SerializeField] private AIDesertDragonChase _AIDesertDragonChase;

    public override void PerformAction()
    {
        base.PerformAction();
        CanPerformAction();
    }
}
