/*
 * Empty component with no fields or behaviour of its own.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class ShadowMurkPathPoint : MonoBehaviour
    {
        
    }
}
