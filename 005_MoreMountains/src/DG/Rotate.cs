/*
 * Spins its object about local Z at vel degrees per second, using unscaled time.
 */
using UnityEngine;

namespace DG
{
    public class rotate : MonoBehaviour
    {
        void Update()
        {
            transform.Rotate(0, 0, vel * Time.unscaledDeltaTime);
        }

        public float vel = 10;
    }
}
