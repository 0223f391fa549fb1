/*
 * Component with empty Start and Update methods; it has no behaviour.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class DesertDragonStopChaseStartEvent : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
