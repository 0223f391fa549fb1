// Stand-in for MoreMountains Tools' MMRigidbodyInterface: one interface over the object's Rigidbody2D.
using UnityEngine;

namespace MoreMountains.Tools
{
	public class MMRigidbodyInterface : MonoBehaviour
	{
		protected Rigidbody2D _rigidbody2D;

		protected virtual void Awake()
		{
			// Only a Rigidbody2D is used here; the library's class also drives a 3D Rigidbody.
			_rigidbody2D = GetComponent<Rigidbody2D>();
		}

		public Vector3 Velocity
		{
			get { return (_rigidbody2D != null) ? (Vector3)_rigidbody2D.velocity : Vector3.zero; }
			set { if (_rigidbody2D != null) _rigidbody2D.velocity = value; }
		}

		public virtual void AddForce(Vector3 force)
		{
			if (_rigidbody2D != null) _rigidbody2D.AddForce(force);
		}

		public virtual void AddRelativeForce(Vector3 force)
		{
			if (_rigidbody2D != null) _rigidbody2D.AddRelativeForce(force);
		}
	}
}
