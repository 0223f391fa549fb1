/*
 * Moves the first follower of up to two splines from start to end each time the object is enabled,
 * then deactivates itself. Progress advances by Speed per frame rather than per second, so at 0.05
 * a run lasts 20 frames at any frame rate.
 */
using Pixelplacement;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class CrystalConsumer : MonoBehaviour
    {
        public GameObject Crystal1Path;
        public GameObject Crystal2Path;
        public AnimationCurve Curve;

        public float Speed = 0.05f;
        
        private Spline _spline1;
        private Spline _spline2;
        public float _progress;

        private void Start()
        {
            if (Crystal1Path)
            {
                _spline1 = Crystal1Path.GetComponent<Spline>();
            }
            
            if (Crystal2Path)
            {
                _spline2 = Crystal2Path.GetComponent<Spline>();
            }
        }
        
        public void Update()
        {
            if (_progress < 1)
            {
                if (_spline1)
                {
                    // Follower position is progress multiplied by the curve value and clamped to 0
                    // to 1; for example, progress 0.5 with a curve value of 1.2 gives 0.6. Once
                    // past 0.999 it snaps back to 0, returning the follower to the path start.
                    _spline1.followers[0].percentage = Mathf.Clamp01(_progress * Curve.Evaluate(_progress));
                    if (_spline1.followers[0].percentage > 0.999f)
                    {
                        _spline1.followers[0].percentage = 0;
                    }
                }

                if (_spline2)
                {
                    _spline2.followers[0].percentage = Mathf.Clamp01(_progress * Curve.Evaluate(_progress));
                    if (_spline2.followers[0].percentage > 0.999f)
                    {
                        _spline2.followers[0].percentage = 0;
                    }
                }
                
                _progress += Speed;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void OnEnable()
        {
            // Resetting here makes every enable start a fresh run.
            _progress = 0;
        }
    }
}
