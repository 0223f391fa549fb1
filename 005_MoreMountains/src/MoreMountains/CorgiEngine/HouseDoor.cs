/*
 * Squashes a door horizontally toward a tenth of its width over DoorOpenTime, holds it, then snaps
 * it back to full scale. Every public entry point checks DoorScaleAnimation, and Start caches the
 * transform under the same flag.
 */
using UnityEngine;
using System.Collections;
using Assets.SimpleLocalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Plays a squash animation on a door when it gets opened, then restores it
    /// </summary>
    public class HouseDoor : MonoBehaviour
    {
        public float DoorOpenTime = 0.3f;
        public bool DoorScaleAnimation = true;

        protected Transform _transform;

        Vector3 StartScale = new Vector3(1, 1, 1);
        Vector3 TargetScale = new Vector3(0.1f, 1, 1);

        void Start()
        {
            if(DoorScaleAnimation)
            {
                _transform = gameObject.transform;
            }
        }

        public void OpenDoor()
        {
            if (DoorScaleAnimation)
            {
                StartCoroutine(OpenDoorSmooth(DoorOpenTime));
            }
        }

        public void CloseDoor()
        {
            if(DoorScaleAnimation)
            {
                _transform.localScale = StartScale;
            }
        }

        private IEnumerator OpenDoorSmooth(float time)
        {
            float t = 0.0f;

            // The loop ends once the width drops below 0.15; eased progress reaches 1 when t
            // reaches time, so this happens no later than DoorOpenTime.
            while (_transform.localScale.x >= 0.15f)
            {
                t += Time.deltaTime;

                float normalizedTime = t / time;
                // A sine eases the progress, then two SmoothSteps soften both ends; scale x is 1
                // minus 0.9 times the result.
                normalizedTime = Mathf.Sin(normalizedTime * 90 * Mathf.Deg2Rad);
                _transform.localScale = Vector3.Lerp(StartScale, TargetScale, Mathf.SmoothStep(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, normalizedTime)));
                yield return 0;
            }

            // Holds the open door for DoorOpenTime plus 0.05 seconds before restoring it.
            yield return new WaitForSeconds(DoorOpenTime + 0.05f);

            CloseDoor();
        }
    }
}
