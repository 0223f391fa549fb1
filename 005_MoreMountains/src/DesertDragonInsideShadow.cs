/*
 * Links a spawned shadow back to the dragon that spawned it and passes its kill on, so the stage
 * count advances.
 */
using MoreMountains.Tools;
using UnityEngine;

public class DesertDragonInsideShadow : MonoBehaviour
{
    public AIDesertDragonArena AIDesertDragonArena;
    
    public void NotifyShadowKilled()
    {
        AIDesertDragonArena.ShadowKilled();
    }
}
