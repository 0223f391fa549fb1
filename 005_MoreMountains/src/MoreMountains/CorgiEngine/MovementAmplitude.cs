/*
 * Each frame, Update sets the local position to the start position plus amplitude × sin(time /
 * period) on each axis, then advances its own timer by deltaTime. Reset, called from both Start
 * and OnEnable, takes the current local position as the centre and zeroes the timer. With
 * UseRange, Start draws the amplitude and period of each axis once from the min/max fields.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine

{
	/// <summary>
	/// Moves the object around its start position along a sine wave on each axis
	/// </summary>
	public class MovementAmplitude : MonoBehaviour
	{
		public Vector2 Amplitude = new Vector2(0.1f, 0.1f);
		public Vector2 Period = new Vector2(0.1f, 0.1f);
		public bool UseRange;
		public float AmplitudeXMin = 0.1f;
		public float AmplitudeXMax = 0.1f;
		public float AmplitudeYMin = 0.1f;
		public float AmplitudeYMax = 0.1f;
		public float PeriodXMin = 0.1f;
		public float PeriodXMax = 0.1f;
		public float PeriodYMin = 0.1f;
		public float PeriodYMax = 0.1f;
		protected Vector3 _startPos;
		protected float _time;
		Transform _transform;
		/// <summary>
		/// These are the values Update actually uses. They hold the inspector values or, with
		/// UseRange, a random draw made once in Start.
		/// </summary>
		private Vector2 _amplitude = new Vector2(0.1f, 0.1f);
		private Vector2 _period = new Vector2(0.1f, 0.1f);
		private Vector2 _destPosition;
		private Vector2 _destDirection;
		
		protected void Start()
		{
			Reset();
			_amplitude = Amplitude;
			_period = Period;
			if (UseRange)
			{
				_amplitude = new Vector2(Random.Range(AmplitudeXMin, AmplitudeXMax), Random.Range(AmplitudeYMin, AmplitudeYMax));
				_period = new Vector2(Random.Range(PeriodXMin, PeriodXMax), Random.Range(PeriodYMin, PeriodYMax));
			}
		}

		protected void Update()
		{
			// While the time freeze is active, neither the position nor the timer advances, so the
			// motion resumes from the same phase.
			if (Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
			{
				return;
			}
			
			Vector3 pos = _transform.localPosition;
			// Example: an amplitude of 0.1 and a period of 0.1 give an offset between −0.1 and
			// +0.1, with a full cycle every 2π × 0.1 ≈ 0.63 s.
			pos.x = _startPos.x + _amplitude.x * (Mathf.Sin(_time/_period.x));
			pos.y = _startPos.y + _amplitude.y * (Mathf.Sin(_time/_period.y));
			_transform.localPosition = pos;
			_time += Time.deltaTime;
		}

		public void Reset()
		{
			_transform = gameObject.transform;
			_startPos = _transform.localPosition;
			_time = 0.0f;
		}
		
		protected void OnEnable()
		{
			Reset();
		}
	}
}
