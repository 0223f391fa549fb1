/*
 * Reads the horizontal axis each frame, flips the object to face left or right, and sends the axis
 * magnitude to the animator's Forward parameter.
 */
using UnityEngine;

public class CharacterMotion : MonoBehaviour {

	Animator animator;

	void Start () {
		animator = GetComponent<Animator>();
	}
	
	void Update () {
		float move = Input.GetAxis("Horizontal");

		Vector3 euler = transform.localEulerAngles;

		// Zero input keeps the current facing.
		if (move < 0) {
			euler.y = 180;
		} else if (move > 0) {
			euler.y = 0;
		}

		transform.localRotation = Quaternion.Euler(euler);

		animator.SetFloat("Forward", Mathf.Abs(move));
	}

}
