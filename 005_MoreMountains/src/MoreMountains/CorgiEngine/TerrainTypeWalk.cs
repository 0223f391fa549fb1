/*
 * Empty MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
using AK.Wwise;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.Tools;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MoreMountains.CorgiEngine
{
    public class TerrainTypeWalk : MonoBehaviour
    {
    }
}
