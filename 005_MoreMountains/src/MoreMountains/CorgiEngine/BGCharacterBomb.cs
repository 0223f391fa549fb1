using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Add this ability to a Character and it'll be able to shoot a bomb when the appropriate button is pressed
	/// </summary>
	public class BGCharacterBomb : CharacterAbility
	{
		/// Spawn positions are to set the position from which you want the bomb to spawn
		public Vector3 ProjectileSpawnOffset = Vector3.zero;

		/// <summary>
		/// Charges a bomb while the shoot button is held and raises the throw flag on release.
		/// </summary>
		[Header("Sounds")]
		/// the sound to play while the bomb is charging
		public string ChargingSfxName;

		/// the sound that should play when the bomb is fired
		public string ThrowSfxName;

		public GameObject BombObject;
		public GameObject CooldownEffect;

		// used to store instantiated bombs to be able to move them
		protected bool _isProjectileBombSpawned;
		public EnergyBombProjectile _triggeredBomb;
		public EnergyBombProjectile _thrownBomb;

		protected bool _throwingBomb;
		protected bool _chargingBomb;

		protected bool _hasBomb;

		public bool HasBomb
		{
			get { return _hasBomb; }
		}

		/// <summary>
		/// Every frame, we check if we've pressed or released the action button
		/// </summary>
		protected override void HandleInput()
		{
			if (_inputManager.ShootButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
			{
				StartBomb();
			}
			else if (_inputManager.ShootButton.State.CurrentState == MMInput.ButtonStates.ButtonUp && _isProjectileBombSpawned && _triggeredBomb != null)
			{
				// Release only raises the throw flag used by the animator; the bomb itself is
				// released by ThrowBomb.
				_throwingBomb = true;
			}
		}

	    /// <summary>
	    /// Starts the bomb charging
	    /// </summary>
	    protected void StartBomb()
	    {
	        // if the ability is not permitted
	        if (!AbilityPermitted || _isProjectileBombSpawned)
	        {
	            return;
	        }

	        SpawnBomb(ProjectileSpawnOffset);

			// Set on every press that passes the check above, whether or not SpawnBomb found a free
			// pooled bomb.
			PersistentSingleton<GameManager>.Instance.BombUsed = true;
			PersistentSingleton<GameManager>.Instance.CheckAllAbilitiesUsedAchivement();
	    }

	    /// <summary>
	    /// Spawns a new bomb object and positions it
	    /// </summary>
	    protected void SpawnBomb(Vector3 spawnPosition)
	    {
			GameObject bomb = CFX_SpawnSystem.GetNextObject(BombObject, false);

			// Only an inactive pooled object is used; otherwise nothing is spawned and all bomb
			// state stays as it was.
			if (bomb && !bomb.activeSelf)
			{
				bomb.GetComponent<ProjectileBomb>().BombAbility = this;
				EnergyBombProjectile bombProjectile = bomb.GetComponent<EnergyBombProjectile>();

				if (bombProjectile != null)
				{
					// Kinematic and following the first player while charging; ThrowBomb reverses
					// both.
					bombProjectile.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
					bombProjectile.GetComponent<FollowObject>().ObjectToFollow = Singleton<LevelManager>.Instance.Players[0].gameObject;
					bomb.transform.position = spawnPosition;
				}

				bomb.gameObject.SetActive(true);
				PlayAbilityStartSfx();
				_isProjectileBombSpawned = true;
				_triggeredBomb = bombProjectile;
				_chargingBomb = true;
				// Reads _triggeredBomb unguarded, so the BombObject prefab needs an
				// EnergyBombProjectile.
				PersistentSingleton<SoundManager>.Instance.PlaySound(ChargingSfxName, _triggeredBomb.gameObject);
				_hasBomb = true;
				PersistentSingleton<HUDController>.Instance.BombInactive();
			}
	    }

		/// <summary>
		/// Releases a bomb, moves it towards the proper direction at the proper speed
		/// </summary>
		protected void ThrowBomb()
		{
			if (_isProjectileBombSpawned && _triggeredBomb != null)
			{
				_triggeredBomb.GetComponent<FollowObject>().ObjectToFollow = null;
				_triggeredBomb.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
				_triggeredBomb.GetComponent<ProjectileBomb>().EnableCollision();
				EnergyBombProjectile.ThrowDirection throwDirection = EnergyBombProjectile.ThrowDirection.Normal;

				// Vertical input beyond the threshold picks the arc: with a threshold of 0.5, y at
				// -0.7 throws Down, 0.7 throws Up, 0.3 stays Normal.
				if (_inputManager.PrimaryMovement.y < -_inputManager.Threshold.y)
					throwDirection = EnergyBombProjectile.ThrowDirection.Down;
				else if (_inputManager.PrimaryMovement.y > _inputManager.Threshold.y)
					throwDirection = EnergyBombProjectile.ThrowDirection.Up;

				_triggeredBomb.SetDirection(transform.right * ((_character.IsFacingRight) ? 1 : -1), transform.rotation, _character.IsFacingRight, throwDirection);
				// The thrown bomb is kept so DiscardSpawnedBomb and ForceBombExplode can still
				// reach it after release.
				_thrownBomb = _triggeredBomb;
				_triggeredBomb = null;
				_hasBomb = false;	
				PersistentSingleton<SoundManager>.Instance.PlaySound(ThrowSfxName, this.gameObject);
			}
		}

		/// <summary>
		/// Resets Projectile status to null (in cause of death, checkpoint)
		/// </summary>
		public void DiscardSpawnedBomb()
		{
			if (_triggeredBomb != null) 
				_triggeredBomb.GetComponent<ProjectileBomb>().DiscardBomb();
			if (_thrownBomb != null) 
				_thrownBomb.GetComponent<ProjectileBomb>().DiscardBomb();

			ResetSpawnedBomb();
			UpdateAnimator();
		}

		/// <summary>
		/// Resets all values of spawnedBomb
		/// </summary>
		public void ResetSpawnedBomb()
		{		
			_isProjectileBombSpawned = false;
			_triggeredBomb = null;
			_thrownBomb = null;
			_hasBomb = false;

			PersistentSingleton<HUDController>.Instance.BombActive();
			// The cooldown effect is mirrored when facing left. The charging flag is not cleared
			// here.
			Helpers.PlayParticle(CooldownEffect, this.gameObject, true, !_character.IsFacingRight);
			ResetThrowingBomb();
		}

		/// <summary>
		/// Forces bomb to explode (used before collecting new bomb)
		/// </summary>
		public void ForceBombExplode()
		{
			ProjectileBomb bomb = null;

			// A held bomb takes precedence; only one bomb explodes per call.
			if (_triggeredBomb != null) 
			{
				bomb = _triggeredBomb.GetComponent<ProjectileBomb>();
			}
			else if (_thrownBomb != null)
			{
				bomb = _thrownBomb.GetComponent<ProjectileBomb>();
			}

			if (bomb)
			{
				bomb.Explode();
				ResetSpawnedBomb();
			}
		}

		protected void ResetThrowingBomb()
		{
			_throwingBomb = false;
		}

		protected void ResetChargingBomb()
		{
			_chargingBomb = false;
		}

		/// <summary>
		/// Adds required animator parameters to the animator parameters list if they exist
		/// </summary>
		protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter("HasEnergyBomb", AnimatorControllerParameterType.Bool);
			RegisterAnimatorParameter("ThrowEnergyBomb", AnimatorControllerParameterType.Bool);
			RegisterAnimatorParameter("ChargingEnergyBomb", AnimatorControllerParameterType.Bool);
		}

		/// <summary>
		/// At the end of every cycle, we send the bomb states to the character's animator
		/// </summary>
		public override void UpdateAnimator()
		{
			MMAnimator.UpdateAnimatorBool(_animator, "HasEnergyBomb", (_hasBomb), _character._animatorParameters);
			MMAnimator.UpdateAnimatorBool(_animator, "ThrowEnergyBomb", (_throwingBomb), _character._animatorParameters);
			MMAnimator.UpdateAnimatorBool(_animator, "ChargingEnergyBomb", (_chargingBomb), _character._animatorParameters);
		}

		/// <summary>
		/// Custom ability stop action
		/// </summary>
		public virtual void StopAbility()
	    {
	        ResetSpawnedBomb();
	    }

		/// <summary>
		/// Forces the ability to stop
		/// </summary>
		public override void Reset()
		{
			StopAbility();
		}
	}
}
