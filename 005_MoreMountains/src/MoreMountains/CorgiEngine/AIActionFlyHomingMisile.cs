using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Tell an AI character to move towards its target
	/// </summary>
	[RequireComponent(typeof(CharacterFly))]
	public class AIActionFlyHomingMisile : AIAction
	{
		public float RotateSpeed=200f;
		public float RotateSpeedRandomRangeMin = -50f;
		public float RotateSpeedRandomRangeMax = 50f;
		public bool IsAttractedByEnergyLight = true;
		public AIShadowEnergyLightDetector EnergyLightDetector;


		protected CharacterFly _characterFly;
		protected Rigidbody2D _rigidBody2D;
		protected Transform _previousTarget;

		protected float _rotateSpeedRandomOffset;
		protected override void Initialization()
		{
			// we get the ability
			_characterFly = this.gameObject.GetComponent<CharacterFly>();
			_rigidBody2D = this.gameObject.GetComponent<Rigidbody2D>();
			// Picked once per instance; the defaults give a turn speed between 150 and 250.
			_rotateSpeedRandomOffset = Random.Range(RotateSpeedRandomRangeMin, RotateSpeedRandomRangeMax);
		}

		public override void PerformAction()
		{
			if (IsAttractedByEnergyLight 
			    && (EnergyLightDetector != null) 
			    && (EnergyLightDetector.EnergyLightsNearby != null) 
			    && (EnergyLightDetector.EnergyLightsNearby.Count > 0))
			{
				int closestLightIndex = 0;
				// If every light is 999 or more units away, index 0 is still chosen.
				float closestLightDistance = 999f;
				for (int i = 0; i < EnergyLightDetector.EnergyLightsNearby.Count; i++)
				{
					float lightDistance = Vector2.Distance(gameObject.transform.position, EnergyLightDetector.EnergyLightsNearby[i].transform.position);
					if (lightDistance < closestLightDistance)
					{
						closestLightIndex = i;
						closestLightDistance = lightDistance;
					}
				}

				// Only a target that is not an energy light is remembered, so moving from light to
				// light keeps the original target.
				if (_brain.Target != null && !_brain.Target.gameObject.GetComponent<EnergyLight>())
				{
					_previousTarget = _brain.Target;
				}
				_brain.Target = EnergyLightDetector.EnergyLightsNearby[closestLightIndex].gameObject.transform;
			}
			else if (_previousTarget != null)
			{
				// The remembered target is restored only once, then cleared.
				_brain.Target = _previousTarget;
				_previousTarget = null;
			}
			Fly();
			base.PerformAction();
		}
        
		protected virtual void Fly()
		{
			Transform target = _brain.Target;
			if (target == null) 
			{
				// With no target the flyer keeps its last angular velocity and move input.
				return;
			}

			//Find the direction towards the target
			Vector2 _toTarget = (Vector2)target.position - _rigidBody2D.position;

			//Normalize it so we only have the direction
			_toTarget.Normalize ();
			//Find how much to turn per second using the cross product

			float _amountToTurn = Vector3.Cross (_toTarget, transform.right).z;

			//Apply the rotation. Remember that the sign of _amountToTurn maters
			_rigidBody2D.angularVelocity = -_amountToTurn*(RotateSpeed+_rotateSpeedRandomOffset);

			//Apply velocity forward, relative to the rocket
			var fly = transform.right * _characterFly.FlySpeed;

			// Movement always goes along the facing direction; the path changes only through
			// rotation.
			_characterFly.SetHorizontalMove(fly.x);
			_characterFly.SetVerticalMove(fly.y);
		}

		public override void OnExitState()
		{
			base.OnExitState();
			_rigidBody2D.velocity = Vector2.zero;
		}

		/// <summary>
		/// When the character is frozen we stop its rotation
		/// </summary>
		public void OnFreezeStart()
		{
			if (_rigidBody2D != null)
			{
				// Rigidbody2D may not be set yet if a freeze arrives before Initialization.
				_rigidBody2D.angularVelocity = 0f;
			}
		}

		/// <summary>
		/// Called when the freeze ends
		/// </summary>
		public void OnFreezeEnd()
		{

		}
	}
}
