using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.Serialization;

namespace MoreMountains.CorgiEngine
{
    public class Firefly : PickableAmmo
    {
        public float Speed = 0.4f; // Floating speed.
        public float Range = 0.5f; // Floating range.
        public float SmoothTime = 0.6f; // Smooth delay to move to the target.
        public int TimeToChange = 15;
        protected Vector3 _vel = Vector3.zero; // Stored movement information.
        protected Vector3 _initialPosition; // Initial position of the sprite.
        protected Vector3 _destination; // Target position.
        protected int _currentTime; // For change variables.
        protected int _randomTimeToChange = 1;   // Random time.

        protected override void Start()
        {
            _initialPosition = transform.position; // Get initial position.
        }
        private void FixedUpdate()
        {
            // This counts FixedUpdate ticks, not seconds, and the counter must exceed
            // TimeToChange. With 15, the target changes every 16 ticks.
            if (_currentTime > TimeToChange) 
            {
                _currentTime = 0; // Reset time count.
                _randomTimeToChange = Random.Range(1, TimeToChange); //reset random time.
                // Set new destination to move.
                _destination = _initialPosition + Random.insideUnitSphere * Range;
                // Only x and y drift, so the firefly stays on its sprite plane.
                _destination.z = _initialPosition.z; // Keep z axis value.
            }
            // Move to destination with delay: currentPosition, destination, velocity, delay, maximumSpeed, deltaTime
            transform.position = Vector3.SmoothDamp(transform.position, _destination, ref _vel, SmoothTime, Speed, Time.deltaTime);
            _currentTime++; // Count the time to change the values.
        }
        protected override void Pick()
        {
            // A refused pick leaves the firefly in place. A successful pick hands out the ammo
            // first, then removes the firefly.
            if (!CheckIfPickable())
            {
                return;
            }
            base.Pick();
            Destroy(gameObject);
        }
    }
}
