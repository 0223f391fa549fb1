/*
 * Implements a charge-and-release light. Pressing the light button shows a charging object,
 * records the start time and plays charging sounds. Holding it past TimeToPrepareLight plays a
 * charged sound once. Releasing after that time takes a light object from CFX_SpawnSystem, places
 * it at the character plus an offset and turns it on after 0.1 s. Any release hides the charging
 * object and clears the charge. ResetSpawnedLight, StopAbility and Reset clear the charge state,
 * and TerrainEffects is a separate serializable group of per-terrain effect objects.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	public class BGCharacterEnergyLight : CharacterAbility
	{
        #region Parameters

        public GameObject LightChargingObject;
		public GameObject LightObject;
		public GameObject CooldownEffect;
		public Vector3	LightSpawnOffset = Vector3.zero;
		/// <summary>
		/// Hold time must strictly exceed this. Example: pressed at t=3.0 and released at t=4.0
		/// gives 1.0, which is not above 1.0, so no light is released.
		/// </summary>
		public float TimeToPrepareLight = 1.0f;

        [Header("Sounds")]
        public string ChargingSfxName;
        public string ChargedSfxName;
        public string ChargedStopSfxName;
		public string ReleaseSfxName;

        protected bool _isLightCharging;
		/// <summary>
		/// Makes the charged sound play at most once per charge.
		/// </summary>
		protected bool _isLightChargedSfxPlayed;

        /// <summary>
        /// Time.time when the current charge began.
        /// </summary>
        private float _timer = 0f;

        #endregion

        #region Light

        protected override void HandleInput()
		{
			
			if (_inputManager.LightAbilityButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
			{
				if (!_isLightCharging)
				{
					StartLightCharging();
				}
			}
			else if (_inputManager.LightAbilityButton.State.CurrentState == MMInput.ButtonStates.ButtonUp)
            {                
                // Released early, the charge is dropped without spawning a light.
                if (_isLightCharging && (Time.time - _timer > TimeToPrepareLight))
                {
                    ReleaseLight();
                }

                if (LightChargingObject.activeSelf)
                {
                    LightChargingObject.SetActive(false);
                }
				
				// Cleared on every release, so a new charge can start on the next press.
				_isLightCharging = false;
			}
			else if (_inputManager.LightAbilityButton.State.CurrentState == MMInput.ButtonStates.ButtonPressed)
			{
				if (_isLightCharging && (Time.time - _timer > TimeToPrepareLight) && ! _isLightChargedSfxPlayed)
				{
					PersistentSingleton<SoundManager>.Instance.PlaySound(ChargedSfxName, gameObject);
					_isLightChargedSfxPlayed = true;
				}	
			}
        }

        protected void StartLightCharging()
        {
            if (!AbilityPermitted || _isLightCharging)
            {
                return;
            }

			// Charging also starts only while the charging object is hidden, so its visibility
			// acts as a second guard.
			if (!LightChargingObject.activeSelf)
			{
				_timer = Time.time;
				LightChargingObject.SetActive(true);
				_isLightCharging = true;
				_isLightChargedSfxPlayed = false;

				PlayAbilityStartSfx();
				PersistentSingleton<SoundManager>.Instance.PlaySound(ChargingSfxName, gameObject);
			}
		}

        protected void ReleaseLight()
        {
            if (_isLightCharging)
            {
                GameObject newLight = CFX_SpawnSystem.GetNextObject(LightObject, true);
				
				// When the pool returns null, no light appears, no sounds play and the usage flag
				// is not set.
				if (newLight != null)
				{
					// Spawns the specified light to the specified position
					newLight.transform.position = gameObject.transform.position + LightSpawnOffset;

					// Setting up of the spawned light
					StartCoroutine(TurnLightOn(newLight, 0.1f));
				
					PersistentSingleton<SoundManager>.Instance.PlaySound(ChargedStopSfxName, gameObject);
					PersistentSingleton<SoundManager>.Instance.PlaySound(ReleaseSfxName, gameObject);

					PersistentSingleton<GameManager>.Instance.LightUsed = true;
					PersistentSingleton<GameManager>.Instance.CheckAllAbilitiesUsedAchivement();
				}
            }
        }

		/// <summary>
		/// Expects the spawned object's first child to carry an EnergyLight component.
		/// </summary>
		private IEnumerator TurnLightOn(GameObject lightObject, float delay)
		{
			yield return new WaitForSeconds(delay);
			
			lightObject.transform.GetChild(0).GetComponent<EnergyLight>().TurnOnEnergyLight();

			_isLightCharging = false;
		}
			
		/// <summary>
		/// Also plays the cooldown particle, passing whether the character faces left, and hides
		/// the charging object.
		/// </summary>
		public void ResetSpawnedLight()
		{
			Helpers.PlayParticle(CooldownEffect, gameObject, true, !_character.IsFacingRight);
			
			_isLightCharging = false;
			_isLightChargedSfxPlayed = false;
			LightChargingObject.SetActive (false);
		}
        
        #endregion

		#region Animator

		/// <summary>
		/// The ability registers no animator parameters and sets none in UpdateAnimator.
		/// </summary>
		protected override void InitializeAnimatorParameters()
		{

		}

		public override void UpdateAnimator()
		{
				
		}
			
		public void StopAbility()
		{
			ResetSpawnedLight ();
			// The charged-stop sound plays on stop whether or not a charge was in progress.
			PersistentSingleton<SoundManager>.Instance.PlaySound(ChargedStopSfxName, gameObject);
		}
		
		public override void Reset()
		{
			StopAbility();
		}

		#endregion
	}

    /// <summary>
    /// Serializable so Unity can show and store it as a field of another component. It pairs a
    /// terrain name with effect objects for touching the ground and walking.
    /// </summary>
    [System.Serializable]
    public class TerrainEffects
    {
        public string TerrainName = "";

        [Space(10)]
        [Header("Effects")]
        public GameObject TouchTheGroundEffect;
        public GameObject WalkingEffect;
    }
}
