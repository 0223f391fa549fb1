/*
 * Moves the Light object's local x to half the width of this object's world-space collider bounds:
 * a width of 4 gives x = 2.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class AcidSlime : MonoBehaviour
    {
        public GameObject Light;

        public void SetSize()
        {
            var colliderSize = GetComponent<Collider2D>().bounds.size;

            var lightPos = Light.transform.localPosition;
            lightPos.x = colliderSize.x * 0.5f;
            Light.transform.localPosition = lightPos;
        }
    }
}
