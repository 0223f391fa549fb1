/*
 * Moves a flying enemy along a spline and plays its flight sound, with speed changes requested by
 * the AI. Start caches CharacterFly and AIBrain and calls Reset. Reset rewinds the spline follower
 * to 0, activates the spline through SetFly and stops sounds on the object; OnDisable repeats
 * Reset. While the brain reports IsWaitingAfterEverlightCollision, SetFly and the speed setters do
 * nothing. SetAfterEverlightCollision halts flight and deactivates the spline.
 */
namespace MoreMountains.CorgiEngine
{
	using UnityEngine;
	using MoreMountains.Tools;
    using Pixelplacement;

    // this is the component you need to place on a flying AI prefab
    // and set up from there, it'll take care of making the character follow its spline path
    // and will handle its flight sound

    public class AIFly : MonoBehaviour
	{
        public Spline SplinePath;
        public float AggressiveSpeedMultiplier = 1.5f;
        [Header("Sounds")]
        public string FlySfxName;

        // storage
        protected CharacterFly _fly;
        protected AIBrain _brain;
        /// <summary>
        /// Guards Reset so that OnDisable before Start does nothing.
        /// </summary>
        protected bool _wasStarted = false;

        /// <summary>
        /// On Start(), we get our components and set our initial state
        /// </summary>
        protected void Start()
		{
            _fly = GetComponent<CharacterFly>();
            _brain = GetComponent<AIBrain>();
            _wasStarted = true;

            Reset();
        }

        public void SetFly()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            if (FlySfxName != "" && MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlySfxName, this.gameObject);
            }
            SplinePath.SetActive(true);
        }

        public void Reset()
		{
			if (_wasStarted)
            {
                SplinePath.ResetFollower(0,true, true);
                SetFly();
                if (MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
                {
                    PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(this.gameObject);
                }
            }
        }

        /// <summary>
        /// Assigns rather than multiplies: 1.5 sets MovementSpeedMultiplier to 1.5 however often it
        /// is called, and SetNormalBehaviour sets it back to 1.
        /// </summary>
        public void SetAggreesiveBehaviour()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            if (_fly)
            {
                _fly.MovementSpeedMultiplier = AggressiveSpeedMultiplier;

            }
        }

        public void SetNormalBehaviour()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            if (_fly)
            {
                _fly.MovementSpeedMultiplier = 1f;
            }
        }

        /// <summary>
        /// Runs even while the brain is waiting. The spline stays off until SetFly is called again,
        /// and SetFly is ignored while the wait lasts.
        /// </summary>
        public void SetAfterEverlightCollision()
        {
            if (_fly != null)
            {
                _fly.StopFlight();
                _fly.SetVerticalMove(0);
                _fly.SetHorizontalMove(0);
            }
            SplinePath.SetActive(false);
            _brain.TimeInThisState = 0;
        }

        protected void OnDisable()
		{
			if (_wasStarted)
			{
				Reset();
			}
		}
	}
}
