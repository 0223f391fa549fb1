/*
 * Holds a linear and angular velocity shown read-only in the inspector; with no behaviour here,
 * the values only change when other code writes them.
 */
using System;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// PausableDynamicRigidBody
	/// </summary>
	public class PausableDynamicRigidBody : MonoBehaviour
	{
		[ReadOnly]
		public Vector3 Velocity;
		[ReadOnly]
		public float AngularVelocity;
	}
}
