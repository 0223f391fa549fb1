using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A brain action whose PerformAction is empty, so entering it does nothing and the base method is
/// not called.
/// </summary>
public class AIActionRetreatDesertDragonChase : AIAction
{

    [SerializeField] private AIDesertDragonChase _AIDesertDragonChase;


    public override void PerformAction()
    {
        
    }
}
