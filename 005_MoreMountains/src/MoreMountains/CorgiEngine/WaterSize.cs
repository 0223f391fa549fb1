/*
 * Caches the Game2DWater, Game2DWaterfall and MeshRenderer on this object in Awake.
 * ExecuteInEditMode makes Awake run in the editor as well.
 */
using Game2DWaterKit;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    [ExecuteInEditMode]
    public class WaterSize : MonoBehaviour
    {
        protected Game2DWater _water;
        protected Game2DWaterfall _waterfall;
        /// <summary>
        /// Width variants 2 to 4, each with a top and a bottom object.
        /// </summary>
        public GameObject Width2Top;
        public GameObject Width2Bottom;
        public GameObject Width3Top;
        public GameObject Width3Bottom;
        public GameObject Width4Top;
        public GameObject Width4Bottom;
        public float HorizontalOffset = -0.08f;
        protected MeshRenderer _waterMesh;
        protected void Awake()
        {
            _water = GetComponent<Game2DWater>();
            _waterfall = GetComponent<Game2DWaterfall>();
            _waterMesh = GetComponent<MeshRenderer>();
        }
        
    }
}
