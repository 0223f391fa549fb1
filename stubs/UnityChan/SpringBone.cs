// Stand-in for Unity-Chan's spring bones (UnityChan.SpringBone): keeps its force settings; bones are not simulated.
using UnityEngine;

namespace UnityChan
{
	public class SpringBone : MonoBehaviour
	{
		public Vector3 springForce = new Vector3(0.0f, -0.0001f, 0.0f);
		public float stiffnessForce = 0.01f;
		public float dragForce = 0.4f;
	}
}
