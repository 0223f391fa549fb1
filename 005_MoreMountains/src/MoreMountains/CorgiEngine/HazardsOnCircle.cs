/*
 * Spawns copies of a hazard prefab and spins them, evenly spaced, around this object on a circle
 * whose outline is drawn with a LineRenderer. Start creates the copies and the outline only in
 * play mode. Each physics step advances one shared angle and repositions every copy from it.
 */
using UnityEngine;
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using DigitalRuby.ThunderAndLightning;

namespace MoreMountains.CorgiEngine
{
    public class HazardsOnCircle : HazardBasic
    {
        [Space(10)]
        /// Hazard objects
        [Header("Hazard")]
        public GameObject Hazard;
        public int HazardsCount = 1;
        public float RotateSpeed = 5.0f;
        public float Radius = 0.1f;

        protected List<GameObject> _hazards;
        protected const int _segments = 50;

        LineRenderer _line;

        protected float _timerRotator;

        private float _angle;
        private const float _tileWidth = 0.32f;

        public override void Start()
        {
            base.Start();
            if(Application.isPlaying)
            {
                _hazards = new List<GameObject>();
                for(int i = 0; i < HazardsCount; i++)
                {
                    // Each copy is parented here, so the local positions set on each step are
                    // relative to this object's centre.
                    var instance = Instantiate(Hazard, transform.position, transform.rotation);
                    instance.transform.SetParent(gameObject.transform);
                    _hazards.Add(instance);
                }

                _line = gameObject.GetComponent<LineRenderer>();
                // 50 segments need 51 points; the last one repeats the first to close the loop.
                _line.positionCount = _segments + 1;
                // Local space keeps the outline centred on this object as it moves.
                _line.useWorldSpace = false;

                DrawCircle();
            }
        }

        void OnDrawGizmos()
        {        
            Gizmos.DrawWireSphere(gameObject.transform.position, Radius * _tileWidth);  
        }

        /// <summary>
        /// On Physics update, we rotate our hazards
        /// </summary>
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            RotateLightningBolt();
        }

        private void RotateLightningBolt()
        {
            _angle += RotateSpeed * Time.deltaTime;

            for (int i = 0; i < _hazards.Count; i++)
            {
                // Copies are 6.28/HazardsCount radians apart, so four copies sit at angle,
                // angle+1.57, angle+3.14 and angle+4.71. Radius is in tiles of 0.32 units.
                _hazards[i].transform.localPosition = new Vector2(Mathf.Sin(_angle + i * (6.28f / HazardsCount)), 
                                                                  Mathf.Cos(_angle + i * (6.28f / HazardsCount))) 
                                                                  * Radius * _tileWidth;
            }
        }

        private void DrawCircle()
        {
            float x, z;
            float angle = 0f;

            for (int i = 0; i < (_segments + 1); i++)
            {
                x = Mathf.Sin(Mathf.Deg2Rad * angle) * Radius * _tileWidth;
                z = Mathf.Cos(Mathf.Deg2Rad * angle) * Radius * _tileWidth;

                _line.SetPosition(i, new Vector3(x, z, 0));

                // Steps of 7.2 degrees; after 50 steps the point lands back at 360 degrees, on top
                // of the first one.
                angle += (360f / _segments);
            }
        }
    }
}
