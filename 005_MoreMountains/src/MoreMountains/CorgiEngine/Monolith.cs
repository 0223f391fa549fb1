using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	// class is used to animate main and small monoliths 
	// that is, they have a looping up & down movement while standing in their place.
	public class Monolith : MonoBehaviour
	{
		public float Amplitude = .2f;
		public float Period = .2f;
		
		protected Vector3 _startPos;
		protected float _time;
		private Transform _transform;
		private Vector2 _destPosition;
		private Vector2 _destDirection;

		protected virtual void Start()
		{
			_transform = transform;
			_startPos = _transform.position;
			_time = 0f;
		}

		protected void Update()
		{
			Vector3 towards = _transform.position;
			// Only y changes, so x follows the current position. One cycle lasts 2π·Period; 0.2
			// gives about 1.26 s.
			towards.y = _startPos.y + Amplitude * Mathf.Sin(_time/Period); // equation = Amplitude * sin(t / Period)
			_transform.position = towards;
			_time += Time.deltaTime;
		}
	}
}
