/*
 * Tracks energy lights and energy bomb projectiles around an enemy, either through trigger events
 * on its circle collider or, when SimpleBombCheck is set, by measuring distance to the first
 * player's current bomb. Trigger enter adds lights that are active and bombs on the target layers
 * to two lists, trigger stay prunes lights that were destroyed or turned inactive, and trigger
 * exit removes them. Reset clears both lists and disables the circle collider in simple mode, so
 * no triggers arrive. It also reports whether the first player is dashing toward this enemy, which
 * the splitter uses to aim its dodge.
 */
using UnityEngine;
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{	
	// listen for any energy light or energy bomb in range
	public class AIShadowEnergyLightDetector : MonoBehaviour
	{		
		/// <summary>
		/// When true, the trigger lists stay empty and only GetEnergyBombNearby and
		/// IsEnergyBombNearby detect bombs.
		/// </summary>
		public bool SimpleBombCheck = false;
		public LayerMask TargetLayerMask;
		[ReadOnly]
		public List<GameObject> EnergyLightsNearby;
		[ReadOnly]
		public List<GameObject> EnergyBombsNearby;

		[ReadOnly]
		public bool IsPlayerDashingIntoEnemyNearby = false;

		protected bool _wasStarted = false;

		#region SETUP

		protected void Awake()
		{
		}

		protected void Start()
		{
			Reset();
		}
		#endregion SETUP
		#region DETECT NEW LIGHTS
		protected void OnTriggerEnter2D(Collider2D collider)
		{
			if (SimpleBombCheck) { return; }
			if (MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
			{
				// A light is recorded only if it is active on entry; one that activates while
				// already inside is not added until it enters again.
				if (collider.gameObject.GetComponent<EnergyLight>())
				{
					if (collider.gameObject.GetComponent<EnergyLight>().IsActive)
					{
						EnergyLightsNearby.Add(collider.gameObject);
					}
				}
				else if (collider.gameObject.GetComponent<EnergyBombProjectile>())
				{
					EnergyBombsNearby.Add(collider.gameObject);
				}
			}
		}
		#endregion DETECT NEW LIGHTS
		#region KEEP DETECTING
		protected void OnTriggerStay2D(Collider2D collider)
		{
			if (SimpleBombCheck) { return; }
			if (MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
			{
				// only do this if we have any in the list
				if (EnergyLightsNearby != null && EnergyLightsNearby.Count > 0)
				{
					// Iterates backwards so RemoveAt does not skip the element after a removed
					// one.
					for (int i = EnergyLightsNearby.Count - 1; i > -1; i--)
					{
						if (EnergyLightsNearby[i] == null || !EnergyLightsNearby[i].GetComponent<EnergyLight>().IsActive)
						{
							EnergyLightsNearby.RemoveAt(i);
						}
					}
				}
			}
			// Runs whether or not the collider is on the target layers, refreshing the cached dash
			// flag while the player stays in range.
			if(IsDoCheckDash && collider.gameObject == LevelManager.Instance.Players[0].gameObject)
			{
				IsPlayerDashingIntoEnemy();
			}
		}
		#endregion KEEP DETECTING
		#region STOP DETECTION
		protected void OnTriggerExit2D(Collider2D collider)
		{
			if (SimpleBombCheck) { return; }
			if (MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
			{
				if (collider.gameObject.GetComponent<EnergyLight>())
				{
					// Lights are removed whether active or not; Remove does nothing if the object
					// was never added.
					EnergyLightsNearby.Remove(collider.gameObject);
				}
				else if (collider.gameObject.GetComponent<EnergyBombProjectile>())
				{
					EnergyBombsNearby.Remove(collider.gameObject);
				}
			}
		}
		#endregion STOP DETECTION
		#region RESET
		// Reset is help on spawn
		// this is called when death and always when object is spawn
		protected void Reset()
		{
			if (EnergyLightsNearby != null && EnergyLightsNearby.Count > 0)
			{
				EnergyLightsNearby.Clear();
			}
			if (EnergyBombsNearby != null && EnergyBombsNearby.Count > 0)
			{
				EnergyBombsNearby.Clear();
			}
			// The trigger collider is only on in list mode.
			GetComponent<CircleCollider2D>().enabled = !SimpleBombCheck;
		}
		#endregion RESET
		/// <summary>
		/// Bomb distance threshold in world units, compared with a strict less-than: a bomb 2.5
		/// away counts, one exactly 2.6 away does not.
		/// </summary>
		public float _detectorRadius = 2.6f;
		/// <summary>
		/// Checks the triggered bomb first and falls back to the thrown bomb, so only one bomb is
		/// ever tested.
		/// </summary>
		public bool IsEnergyBombNearby()
		{
			bool isOneNearby = false;
			if(LevelManager.Instance.Players[0] != null && LevelManager.Instance.Players[0].gameObject != null)
			{
				BGCharacterBomb bgChar = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacterBomb>();
				if(bgChar != null)
				{
					EnergyBombProjectile energy = bgChar._triggeredBomb;
					if (energy == null) { energy = bgChar._thrownBomb; }

					if (energy != null && 
						Vector2.Distance(transform.position, energy.transform.position) < _detectorRadius)
					{
						isOneNearby = true;
					}
				}
			}
			return isOneNearby;
		}
        /// <summary>
        /// Same selection and distance rule as IsEnergyBombNearby, but returns the bomb's object,
        /// or null when none is in range.
        /// </summary>
        public GameObject GetEnergyBombNearby()
        {
            GameObject _bomb = null;
            if (LevelManager.Instance.Players[0] != null && LevelManager.Instance.Players[0].gameObject != null)
            {
                BGCharacterBomb bgChar = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacterBomb>();
                if (bgChar != null)
                {
                    EnergyBombProjectile energy = bgChar._triggeredBomb;
                    if (energy == null) { energy = bgChar._thrownBomb; }

                    if (energy != null &&
                        Vector2.Distance(transform.position, energy.transform.position) < _detectorRadius)
                    {
                        _bomb = energy.gameObject;
                    }
                }
            }
            return _bomb;
        }

		/// <summary>
		/// Turns off the dash refresh in OnTriggerStay2D; direct calls to IsPlayerDashingIntoEnemy
		/// still work.
		/// </summary>
		public bool IsDoCheckDash = true;
        public bool IsPlayerDashingIntoEnemy()
		{
			// Cleared first so a non-dashing player yields false.
			IsPlayerDashingIntoEnemyNearby = false;
			if(LevelManager.Instance.Players[0] != null && LevelManager.Instance.Players[0].MovementState.CurrentState == CharacterStates.MovementStates.Dashing)
			{
				float newSplitterIsFacingDirection = this.gameObject.transform.position.x - LevelManager.Instance.Players[0].transform.position.x; // facing left for positive amount
				// Example: enemy x=5, player x=3 gives +2, so the player counts as dashing into
				// the enemy only if facing right; at a negative difference the player must face
				// left.
				if( newSplitterIsFacingDirection>0 && LevelManager.Instance.Players[0].GetComponent<BGCharacter>().IsFacingRight || 
					newSplitterIsFacingDirection<0 && !LevelManager.Instance.Players[0].GetComponent<BGCharacter>().IsFacingRight )
				{
					IsPlayerDashingIntoEnemyNearby = true;
				}
			}
			return IsPlayerDashingIntoEnemyNearby;
		}
	}
}
