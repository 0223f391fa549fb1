/*
 * Animates a swing by stepping through hand-made pose tables instead of using physics. A trigger
 * entry starts it when it is idle. FixedUpdate advances _index every _dragOfSwing fixed steps,
 * walking toward a turning point and back. Each time the index drops below zero, it swaps between
 * the up and down tables and raises _decreaser. That shortens the arc, slows the stepping at set
 * counts and finally stops the swing.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class PlaygroundSwing : MonoBehaviour
{			//first is there beacuse starts behind
	/// <summary>
	/// Position and rotation tables are paired by _index. The up pair is used while _flip is true.
	/// </summary>
	Vector3[] _swingUpPosition;
	Vector3[] _swingUpRotation;
	
	Vector3[] _swingDownPosition;
	Vector3[] _swingDownRotation;

	int _index = 0;
	int _frameCounter = 0;
	/// <summary>
	/// +1 or -1: the direction _index moves.
	/// </summary>
	int _multiplier = 1;
	
	bool _flip = true;
	
	bool _stopSwinging = true;
	/// <summary>
	/// Counts the returns below zero. It narrows the turning point and decides when the swing
	/// stops.
	/// </summary>
	int _decreaser = 0;
	
	int _dragOfSwing = 2;
	
	// Start is called before the first frame update
	void Start()
	{
		_swingUpPosition = new Vector3[] {
			new Vector3(0.148f, 0, 0),
			new Vector3(0.148f, 0, 0),
			new Vector3(0.133f, 0.012f, 0), 
			new Vector3(0.112f, 0.030f, 0),
			new Vector3(0.100f, 0.036f, 0), 
			new Vector3(0.082f, 0.045f, 0), 
			new Vector3(0.067f, 0.060f, 0),
		};
		
		_swingUpRotation = new Vector3[]
		{
			new Vector3(0, 0, 0),
			new Vector3(4, 3, 0),
			new Vector3(9, 8, 0),
			new Vector3(15, 12, 0),
			new Vector3(18, 14, 0),
			new Vector3(21, 16, 0),
			new Vector3(24, 18, 0),
		};
		
		_swingDownRotation = new Vector3[]
		{
			new Vector3(-4, 3, 0),
			new Vector3(-9, 8, 0),
			new Vector3(-15, 12, 0),
			new Vector3(-18, 14, 0),
			new Vector3(-21, 16, 0),
			new Vector3(-24, 18, 0),
			new Vector3(-27, 20, 0),
		};
		
		_swingDownPosition = new Vector3[] {
			new Vector3(0.146f, 0.006f, 1),
			new Vector3(0.170f, 0.012f, 1), 
			new Vector3(0.191f, 0.030f, 1),
			new Vector3(0.200f, 0.036f, 1), 
			new Vector3(0.218f, 0.045f, 1), 
			new Vector3(0.230f, 0.060f, 1), 
			new Vector3(0.248f, 0.081f, 1),
			new Vector3(0.272f, 0.093f, 1), 
			new Vector3(0.300f, 0.108f, 1), 
			new Vector3(0.315f, 0.126f, 1), 
			new Vector3(0.333f, 0.154f, 1),
			new Vector3(0.339f, 0.166f, 1)
		};
	}

	void FixedUpdate()
	{
		if (_stopSwinging) return;
			
		_frameCounter++;

		// With _dragOfSwing 2, the pose changes on every second fixed step.
		if (_frameCounter % _dragOfSwing == 0)
		{
			_index += _multiplier;
			_frameCounter = 0;
		}
		else
		{
			return;
		}

		// With 7 up entries, the first swing turns at index 6, the next at 5, and so on.
		if (_index == _swingUpPosition.Length - 1 - _decreaser)
		{
			_multiplier = -_multiplier;
		}
		
		// Restarts at index 1 in the other table and flips direction back to forward.
		if (_index < 0)
		{
			_multiplier = -_multiplier;
			_index = 1; //start is behind and we need to progress
			_flip = !_flip;
			_decreaser++;
			
			// With 7 entries the swing stops after the fifth return.
			if (_decreaser == _swingUpPosition.Length - 2)
			{
				_stopSwinging = true;
			}
			// With 7 entries this adds a step of delay when _decreaser reaches 2, and the next
			// check adds another at 4.
			if (_decreaser == _swingUpPosition.Length / 3)
			{
				_dragOfSwing += 1;
			}
			
			if (_decreaser == _swingUpPosition.Length - (_swingUpPosition.Length / 2))
			{
				_dragOfSwing += 1;
			}
			
			if (_decreaser == _swingUpPosition.Length - (_swingUpPosition.Length / 4))
			{
				_dragOfSwing += 1;
			}
		}

		if (_flip)
		{
			transform.rotation = Quaternion.Euler(_swingUpRotation[_index]);
			transform.localPosition = _swingUpPosition[_index];
		}
		else
		{
			transform.rotation = Quaternion.Euler(_swingDownRotation[_index]);
			transform.localPosition = _swingDownPosition[_index];
		}
	}

	/// <summary>
	/// Resets every counter, so each swing starts from the first up pose at full arc.
	/// </summary>
	public void StartSwinging()
	{
		_index = 0;
		_frameCounter = 0;
		_multiplier = 1;
	
		_flip = true;
		
		_decreaser = 0;
	
		_dragOfSwing = 2;
		
		_stopSwinging = false;
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		// Entries while the swing is moving are ignored.
		if (_stopSwinging)
		{
			StartSwinging();
		}
	}
}
