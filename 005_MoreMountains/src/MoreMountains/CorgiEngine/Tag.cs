/*
 * Component of inspector booleans that marks an object as fire, mud, water, wind or night-toggle.
 * It declares fields only.
 */
using MoreMountains.Tools;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MoreMountains.CorgiEngine
{
    public class Tag : MonoBehaviour
    {
        [Header("Tags")]
        public bool IsFire = false;
        public bool IsMud = false;
        public bool IsWater = false;
        public bool IsWind = false;
        public bool IsNightToggleObject = false;
    }
}
