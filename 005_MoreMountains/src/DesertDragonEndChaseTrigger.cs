/*
 * Component whose Start and Update are empty, so it does nothing.
 */
using DG.Tweening;
using UnityEngine;

public class DesertDragonEndChaseTrigger : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
