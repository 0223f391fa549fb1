/*
 * Previews a rotating lightning bolt in the editor. Each inspector edit points the bolt's
 * destination Radius tiles along local x from its source, and the gizmo draws a circle of the same
 * radius around StartObject, so Radius 1 gives 0.32 units.
 */
using UnityEngine;
using DigitalRuby.ThunderAndLightning;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class HazardLightningRotatorParameters : MonoBehaviour
    {
        [Space(10)]
        /// Lightning objects
        [Header("Lightning Objects")]
        public GameObject StartObject;
        public GameObject LightningBoltObject;
        public float Radius = 0.1f;
        const float _tileWidth = 0.32f;

        protected void OnValidate()
        {
            SetSizes();
        }

        private void SetSizes()
        {
            if (LightningBoltObject && LightningBoltObject.GetComponent<LightningBoltPrefabScript>())
            {
                Vector2 pos = LightningBoltObject.GetComponent<LightningBoltPrefabScript>().Source.transform.localPosition;
                pos.x += Radius * _tileWidth;
                LightningBoltObject.GetComponent<LightningBoltPrefabScript>().Destination.transform.localPosition = pos;
            }
        }

        void OnDrawGizmos()
        {        
            // Drawn on every editor repaint, so StartObject must be assigned.
            Gizmos.DrawWireSphere(StartObject.transform.position, Radius * _tileWidth);  
        }
    }

}
