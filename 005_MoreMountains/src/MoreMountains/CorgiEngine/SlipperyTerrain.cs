/*
 * Component with no members; it has no behaviour by itself.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class SlipperyTerrain : MonoBehaviour
    {
    }
}
