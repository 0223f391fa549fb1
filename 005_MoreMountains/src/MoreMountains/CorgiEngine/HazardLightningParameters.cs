/*
 * Lays out a lightning hazard prefab from a length given in whole tiles, both at Start and
 * whenever a value is edited in the inspector. It places EndObject, points the bolt visual's
 * destination and sizes the damage collider. HazardLightning also reads IsHorizontal from it at
 * runtime.
 */
using UnityEngine;
using DigitalRuby.ThunderAndLightning;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class HazardLightningParameters : MonoBehaviour
    {
        [Space(10)]
        /// Lightning objects
        [Header("Lightning Objects")]
        [Range(0, 10)] public int Length = 1;
        public GameObject EndObject;
        public GameObject LightningBoltObject;
        public GameObject DamageObject;
        public float EndObjectOffsetX;
        public float LightningOffsetX;
        public float LightningOffsetY = 0.2f;
        public bool IsHorizontal = true;
        const float _tileWidth = 0.32f;
        const float _damageAreaWidth = 0.064f;

        /// <summary>
        /// On Start, we set our sizes
        /// </summary>
        protected void Start()
        {
            // Start reuses the inspector hook, so the runtime layout matches the edited one.
            OnValidate();
        }

        protected void OnValidate()
        {
            SetSizes();
        }

        private void SetSizes()
        {
            if(EndObject)
            {
                Vector2 pos = EndObject.transform.localPosition;
                // Only x changes; Length 2 with EndObjectOffsetX 0.05 puts EndObject at 0.69.
                pos.x = Length * _tileWidth + EndObjectOffsetX;
                EndObject.transform.localPosition = pos;
            }

            if (LightningBoltObject && LightningBoltObject.GetComponent<LightningBoltPrefabScript>())
            {
                Vector2 pos = LightningBoltObject.GetComponent<LightningBoltPrefabScript>().Source.transform.localPosition;
                if (IsHorizontal)
                {
                    // The destination moves along local x in both orientations; the vertical case
                    // subtracts LightningOffsetY instead of LightningOffsetX.
                    pos.x += Length * _tileWidth - LightningOffsetX;
                }
                else
                {
                    pos.x += Length * _tileWidth - LightningOffsetY;
                }
                LightningBoltObject.GetComponent<LightningBoltPrefabScript>().Destination.transform.localPosition = pos;
            }

            Vector3 vectorScale;
            Vector3 vectorOffset;

            if (DamageObject != null)
            {
                BoxCollider2D col = DamageObject.GetComponent<BoxCollider2D>();
                {
                    vectorScale = col.size;
                    vectorOffset = col.offset;

                    // The collider covers one tile more than Length, plus the absolute
                    // LightningOffsetX when horizontal: Length 2 with an offset of 0.1 gives a
                    // width of 1.06 and an offset of 0.53, so the box starts at the pivot.
                    vectorScale = new Vector3((Length + 1) * _tileWidth, 0.1f, 0);
                    if(IsHorizontal)
                    {
                        vectorScale.x += Mathf.Abs(LightningOffsetX);
                    }
                    vectorOffset = new Vector3(vectorScale.x / 2, 0, 0);

                    col.size = vectorScale;
                    col.offset = vectorOffset;
                }
            }
        }
    }
}
