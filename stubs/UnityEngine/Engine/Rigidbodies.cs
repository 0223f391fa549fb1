// Stand-in for Unity's rigidbodies and 2D joints: they keep what is set; forces change the velocity, nothing integrates it.
using System;

namespace UnityEngine
{
	public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

	[Flags]
	public enum RigidbodyConstraints2D
	{
		None = 0,
		FreezePositionX = 1,
		FreezePositionY = 2,
		FreezeRotation = 4,
		FreezePosition = FreezePositionX | FreezePositionY,
		FreezeAll = FreezePosition | FreezeRotation
	}

	public enum ForceMode2D { Force = 0, Impulse = 1 }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public partial class Rigidbody2D : Component
	{
		Vector2 m_Velocity;

		public RigidbodyType2D bodyType { get; set; }
		public bool isKinematic
		{
			get { return bodyType == RigidbodyType2D.Kinematic; }
			set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		}
		public bool simulated { get; set; } = true;
		public RigidbodyConstraints2D constraints { get; set; }
		public Vector2 velocity
		{
			get { return m_Velocity; }
			set
			{
				if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) value.x = 0f;
				if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) value.y = 0f;
				m_Velocity = value;
			}
		}
		public float angularVelocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float drag { get; set; }

		/// <summary>
		/// Unity moves the body and updates its Transform only at the next physics step, but this
		/// stub writes the Transform at once; the getter likewise reads the Transform, where Unity
		/// reads the body's position.
		/// </summary>
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }

		/// <summary>
		/// Unity adds the force during the next physics step, so a velocity read straight after the
		/// call is still the old one. In this stub the velocity has already changed.
		/// </summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (bodyType != RigidbodyType2D.Dynamic || !simulated) return;
			// mass 1: the velocity changes by the force (times the fixed step for a continuous force)
			velocity += force * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
		}
		public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce(transform.TransformDirection(relativeForce), mode);
		}
	}

	public partial class Rigidbody : Component
	{
		Vector3 m_AngularVelocity;

		public Vector3 angularVelocity
		{
			get { return m_AngularVelocity; }
			set { m_AngularVelocity = Vector3.ClampMagnitude(value, maxAngularVelocity); }
		}
		public float maxAngularVelocity { get; set; } = 7f;

		/// <summary>Changes the angular velocity at once (mass 1, unit inertia); nothing integrates it.</summary>
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			Vector3 t = transform.TransformDirection(torque);
			angularVelocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? t * Time.fixedDeltaTime : t;
		}
	}

	public partial class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody { get; set; }
		public bool enableCollision { get; set; }
	}

	public partial class AnchoredJoint2D : Joint2D
	{
		public Vector2 connectedAnchor { get; set; }
	}

	public partial class DistanceJoint2D : AnchoredJoint2D
	{
		public float distance { get; set; } = 1f;
		public bool autoConfigureDistance { get; set; } = true;
		public bool maxDistanceOnly { get; set; }
	}
}
