/*
 * Declares an empty component and a serializable pair of gate objects, each with a flag for its
 * opening direction.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class CameraScreenGizmo : MonoBehaviour
    {
        
    }
    
    
    [System.Serializable]
    public class BossWormGate
    {
        public GameObject GateStart;
        public bool IsGateStartOpenToRight;
        
        public GameObject GateFinish;
        public bool IsGateFinishOpenToRight;
    }
}
