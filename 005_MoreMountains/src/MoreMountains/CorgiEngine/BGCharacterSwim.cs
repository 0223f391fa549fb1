using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	 
	/// <summary>
	/// Add this character to a character and it'll be able to swim around underwater.
	/// </summary>
	public class BGCharacterSwim : CharacterAbility 
	{
		[HeaderAttribute("Sounds")]
		/// the sound to play when the player exits the water
		public string SwimmingSfxName;
	
		[HeaderAttribute("Splash Effects")]
		/// the particles to instantiate when the player enters the water
		public GameObject WaterEntryEffect;	
		/// the particles to instantiate when the player exits the water
		public GameObject WaterExitEffect;

		// the force multiplier to apply when the character exits the water 
		public Vector2 WaterExitForceMultiplier = new Vector2(0f, 12f);
		
		/// the current physics volume
		protected CollisionWithPhysicsVolumeCheck	_physicsVolume;
		
		/// <summary>
		/// On Initialization, we grab our components
		/// </summary>
		protected override void Initialization()
		{
			base.Initialization();
			_physicsVolume = gameObject.GetComponent<CollisionWithPhysicsVolumeCheck>();
		}
			
		/// <summary>
		/// Every frame, we check if we should be swimming
		/// </summary>
		public override void ProcessAbility()
		{
			base.ProcessAbility();
			HandleSwimming();		
		}

		/// <summary>
		/// Handles the swimming.
		/// </summary>
		protected void HandleSwimming()
		{	
			// Moving platforms are left to EnterWater, and ladder or rope climbing keeps priority
			// over swimming.
			if (AbilityPermitted 
			    && _physicsVolume
			    && (_physicsVolume.IsInWater)
			    && _movement.CurrentState != CharacterStates.MovementStates.LadderClimbing
			    && _movement.CurrentState != CharacterStates.MovementStates.RopeClimbing 
			    && (!_controller.State.OnAMovingPlatform))
			{
				// Horizontal input alone switches between SwimmingIdle and Swimming; vertical
				// input does not.
				if (_movement.CurrentState == CharacterStates.MovementStates.SwimmingIdle)
				{
					if (_horizontalInput != 0)
					{
						_character.ChangeState(CharacterStates.MovementStates.Swimming);	
					}	
					return;
				}

				if (_movement.CurrentState == CharacterStates.MovementStates.Swimming)
				{
					if (_horizontalInput == 0)
					{
						_character.ChangeState(CharacterStates.MovementStates.SwimmingIdle);	
					}	
					return;
				}

				// Any other state becomes SwimmingIdle on entering water. A Jumping state is kept,
				// so a jump started in water is not replaced.
				if (_movement.CurrentState != CharacterStates.MovementStates.Jumping)
				{
					_character.ChangeState(CharacterStates.MovementStates.SwimmingIdle);	
				}		
			}			
		}

		/// <summary>
		/// Plays the exiting water sound.
		/// </summary>
		public void PlaySwimmingSfx()
		{
			// Skipped when no name is set or no SoundManager exists.
			if ((SwimmingSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(SwimmingSfxName,this.gameObject);
			}
		}

		/// <summary>
		/// When the character is on a moving platform, sets it to swimming idle and instantiates the WaterEntryEffect.
		/// </summary>
		public void EnterWater()
		{	
			// Acts only on a moving platform, the case HandleSwimming skips. The effect spawns at
			// the character with no rotation.
			if (_controller.State.OnAMovingPlatform)
            {
				_character.ChangeState(CharacterStates.MovementStates.SwimmingIdle);	
				if (WaterEntryEffect != null)
				{
					Instantiate(WaterEntryEffect, transform.position,Quaternion.identity);
				}
			}	
		}
		
		/// <summary>
		/// Instantiates the WaterExitEffect when the character hits the surface.
		/// </summary>
		public void ExitWater()
		{	
			if (WaterExitEffect != null)
			{
				Instantiate (WaterExitEffect, transform.position, Quaternion.identity);
			}
		}
	}
}
