/*
 * Serializable settings for a cloud layer: prefab choices, sorting layer and order, a colour
 * gradient, and min and max ranges for speed, vertical position and wait time.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    [System.Serializable]
    public class Clouds
    {
        public GameObject[] CloudPrefab;

        public string SortingLayer;

        public int OrderInLayer = 0;

        public Gradient ColorGradient;

        public float SpeedMin = -0.001f;
        public float SpeedMax = -0.01f;
        public float PositionYMin = -0.5f;
        public float PositionYMax = 0.5f;
        public float WaitTimeMin = 0.5f;
        public float WaitTimeMax = 5f;
    }
}
