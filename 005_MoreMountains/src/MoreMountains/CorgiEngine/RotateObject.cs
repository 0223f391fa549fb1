/*
 * Each FixedUpdate, unless time is frozen, rotates this object about Z by Rotation degrees. With
 * UseAmplitude the step is instead Rotation * Amplitude * sin(timeSinceLevelLoad / Period), which
 * swings the spin back and forth.
 */
using UnityEngine;
using MoreMountains.Tools;
namespace MoreMountains.CorgiEngine
{
    public class RotateObject : MonoBehaviour
    {
        public float Rotation = 1f;
        public float Amplitude = 10f;
        public float Period = 5f;
        public bool UseAmplitude = true;

        protected Quaternion _startPos;
        private Transform _transform;

        protected void Awake()
        {
            _transform = transform;
            _startPos = transform.rotation;
        }

        protected void FixedUpdate()
        {
            if (Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
            {
                return;
            }
            if (UseAmplitude)
            {
                // With Period 5 one full swing takes 2π * 5 ≈ 31.4 seconds, and the largest step
                // with the defaults is 10 degrees.
                float phase = Time.timeSinceLevelLoad / Period;
                float curWave = Amplitude * Mathf.Sin(phase);
                _transform.Rotate(0, 0, Rotation*curWave);
            }
            else
            {
                _transform.Rotate(0, 0, Rotation);
            }
        }
    }
}
