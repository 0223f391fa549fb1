/*
 * Shows or hides a target object when a collider tagged "PlayerDistanceActivator" enters, stays in
 * or leaves this object's 2D trigger. Start picks the target (ObjectToSpawn, or else the first
 * child) and hides it. The trigger callbacks then call ActivateObject and DeactivateObject, which
 * keep IsActivated and the zone flags up to date. Both hand the work to ToggleObject, which
 * switches the target's active child scripts, lights and particle systems. A target tagged "Past"
 * or "Future" is not enabled when BGLevelManager's IsFuture flag does not match its tag.
 * IgnoreActivator turns all of this off unless a caller passes the force flag.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// A class handling the activation of distance colliders
	/// </summary>
	public class ActivateOnDistance : MonoBehaviour
	{
		/// <summary>
		/// When true, Start never looks up the target, the trigger callbacks return at once, and
		/// the public methods do nothing unless forced.
		/// </summary>
		public bool IgnoreActivator = false;
		/// <summary>
		/// When true, the first child is not taken as the target and ActivateObject never calls
		/// SetActive on it, though ObjectToSpawn can still become the target.
		/// </summary>
		public bool IgnoreSpawnedObject = false;
		[Information("Use ObjectToSpawn or 1st child", InformationAttribute.InformationType.Info,false)]
		public GameObject ObjectToSpawn;

		[Information("Projectiles can be destroyed when inactive", InformationAttribute.InformationType.Info, false)]
		public bool DestroyOnHide;
		/// <summary>
		/// Checked only when DestroyOnHide does not apply: hiding then disables the target's
		/// scripts, deactivates the GameObject and can restore its position.
		/// </summary>
		public bool InactivateOnHide;

		public GameObject ActivateEffect;
		

		/// <summary>
		/// Used on the InactivateOnHide path to put the target back at _initialPosition.
		/// </summary>
		public bool RestorePosition = true;

		/// <summary>
		/// Read by ActivateOnDistanceMovingEnemy, which refuses to activate while this parent is
		/// activated and the player stays in its zone.
		/// </summary>
		public ActivateOnDistance ParentActivator;

		/// True if the player has just entered the trigger zone
		[ReadOnly]
		public bool JustEnteredCollider;
        /// True if the player has is staying inside the trigger zone
        [ReadOnly]
        public bool IsStayingInCollider;
        /// <summary>
        /// Starts true so that the DeactivateObject call in Start takes the hiding branch.
        /// </summary>
        [ReadOnly] public bool IsActivated = true;

		/// <summary>
		/// Captured only from the first child, even when ObjectToSpawn later replaces it as the
		/// target.
		/// </summary>
		protected Vector3 _initialPosition;
		protected GameObject _spawnObject;
		protected bool _wasInactiveLastFrame;
		/// <summary>
		/// Cached from the target and filled in lazily by ActivateObject if it is still null.
		/// </summary>
		protected VisualStateParameters _visualStateParameters;

		/// <summary>
		/// On Start we initialize our object
		/// </summary>
		public virtual void Start()
		{
			// With IgnoreActivator set, _spawnObject stays null here, and a forced
			// DeactivateObject looks it up later.
			if(!IgnoreActivator)
			{
                FindSpawnObject();
                // Hides the target at startup using the DestroyOnHide / InactivateOnHide rules,
                // because IsActivated is still true.
                DeactivateObject();
			}

            if (_spawnObject != null)
            {
                _visualStateParameters = _spawnObject.GetComponent<VisualStateParameters>();
            }
        }

		protected void FindSpawnObject()
		{
            // Reset first, so that having no child and no ObjectToSpawn leaves the target null.
            _spawnObject = null;
            if (gameObject.transform.childCount > 0 && !IgnoreSpawnedObject )
            {
                _spawnObject = gameObject.transform.GetChild(0).gameObject;
                _initialPosition = _spawnObject.transform.localPosition;
            }
            // ObjectToSpawn takes priority over the first child.
            if (ObjectToSpawn != null)
            {
                _spawnObject = ObjectToSpawn;
            }
        }
		/// <summary>
		/// When the player enters the trigger zone, it activates all the target objects
		/// </summary>
		/// <param name="collider">Something colliding with the distance trigger.</param>
		protected void OnTriggerEnter2D(Collider2D collider)
		{
			if(IgnoreActivator) return;
			
			if (collider.CompareTag("PlayerDistanceActivator"))
			{
                ActivateObject();
			}
		}

		/// <summary>
		/// Runs on every physics step of overlap and passes false, so IsStayingInCollider becomes
		/// true and the StateComponent reset block is skipped.
		/// </summary>
		protected void OnTriggerStay2D(Collider2D collider)
		{
			if (IgnoreActivator) return;
			
			if (collider.CompareTag("PlayerDistanceActivator"))
			{
                ActivateObject(false);
			}
		}
		/// <summary>
		/// When the player exit the trigger zone, it deactivates all the target objects
		/// </summary>
		/// <param name="collider">Something colliding with the distance trigger.</param>
		protected void OnTriggerExit2D(Collider2D collider)
		{
			if(IgnoreActivator) return;
			
			if (collider.CompareTag("PlayerDistanceActivator"))
			{
                DeactivateObject();
			}
		}

		/// <summary>
		/// Activates all the target objects
		/// </summary>
		public virtual void ActivateObject(bool justTriggeredOnEnter = true, bool isForced = false)
		{
			// isForced lets outside callers bypass IgnoreActivator.
			if(IgnoreActivator && !isForced) return;

			// Era filter: for example, a "Past" target while IsFuture is true returns before any
			// flag changes, so IsActivated stays false and the next stay callback tries again.
			if (Singleton<BGLevelManager>.Instance != null)
			{
				if (_spawnObject != null)
				{
					if (_spawnObject.tag == "Past" && Singleton<BGLevelManager>.Instance.IsFuture
						|| _spawnObject.tag == "Future" && !Singleton<BGLevelManager>.Instance.IsFuture)
					{
						return;
					}
				}
				 
			}
	        
            JustEnteredCollider = justTriggeredOnEnter;
            IsStayingInCollider = !justTriggeredOnEnter;

            // Only the first call after a hide turns the target on; repeated stay calls just
            // update the two zone flags.
            if (!IsActivated)
            {
                IsActivated = true;

                if (!IgnoreSpawnedObject && _spawnObject != null)
                {
                    _spawnObject.SetActive(true);
					if (ActivateEffect != null)
					{
						Helpers.PlayParticle(ActivateEffect, _spawnObject);
					} 
                }
                // Runs after SetActive(true) because GetComponentsInChildren(false) skips
                // components on inactive objects.
                ToggleObject(true, isForced);

                if (_visualStateParameters == null && _spawnObject != null)
                {
                    _visualStateParameters = _spawnObject.GetComponent<VisualStateParameters>();
                }

                if (_visualStateParameters)
                {
                    _visualStateParameters.SetVisualParametersAutomatically();
                }
            }

            // On entry, a StateComponent on this object or on the target that is Inactivated or
            // Activated gets InitState.
            if (justTriggeredOnEnter)
            {
                if (GetComponent<StateComponent>()
                    && GetComponent<StateComponent>().State == StateComponent.States.Inactivated)
                {
                    GetComponent<StateComponent>().InitState();
                }

                if (_spawnObject != null && _spawnObject.GetComponent<StateComponent>()
                    && _spawnObject.GetComponent<StateComponent>().State == StateComponent.States.Inactivated)
                {
                    _spawnObject.GetComponent<StateComponent>().InitState();
                }

                if (GetComponent<StateComponent>()
                    && GetComponent<StateComponent>().State == StateComponent.States.Activated)
                {
                    GetComponent<StateComponent>().InitState();
                }

                if (_spawnObject != null && _spawnObject.GetComponent<StateComponent>()
                    && _spawnObject.GetComponent<StateComponent>().State == StateComponent.States.Activated)
                {
                    _spawnObject.GetComponent<StateComponent>().InitState();
                }
            }
		}

		/// <summary>
		/// Deactivates all the target objects
		/// </summary>
		public virtual void DeactivateObject(bool isForced = false)
		{
			if(IgnoreActivator && !isForced) return;

            // A StateComponent in the Inactivated state on this object blocks every hide.
            if (GetComponent<StateComponent>()
                && GetComponent<StateComponent>().State == StateComponent.States.Inactivated)
            {
                return;
            }

			// Covers the forced case where Start skipped the lookup because of IgnoreActivator.
			if (_spawnObject == null)
			{
				FindSpawnObject();
			}

            JustEnteredCollider = false;
            IsStayingInCollider = false;

            // DestroyOnHide destroys the target. InactivateOnHide disables and deactivates it.
            // Otherwise only its components are switched off and the GameObject stays active.
            if (IsActivated)
            {
                if (DestroyOnHide && _spawnObject)
                {
                    Destroy(_spawnObject);
                }
                else if(InactivateOnHide)
                {
                    if (_spawnObject)
                    {
                        // Components are switched off before SetActive(false); after deactivation,
                        // GetComponentsInChildren(false) would find nothing to disable.
                        ToggleObject(false);  
					    _spawnObject.SetActive(false);  
						if (RestorePosition)
	                    {
		                    _spawnObject.transform.localPosition = _initialPosition;
	                    }   
                    } 
                } else
                {
                    ToggleObject(false);
                }

                IsActivated = false;
            }
            else
            {
                // Already inactive: it still switches components off and deactivates the target,
                // so a repeated call leaves it hidden.
                ToggleObject(false);

                if (_spawnObject)
                {
                    _spawnObject.SetActive(false);
                }
            }
        }

		/// <summary>
		/// Toggles the target objects active or not
		/// </summary>
		/// <param name="state">If set to <c>true</c> state.</param>
		protected virtual void ToggleObject(bool state, bool force = false)
		{
			if(IgnoreActivator && !force) return;

            // Same StateComponent guard as in DeactivateObject.
            if (GetComponent<StateComponent>() && GetComponent<StateComponent>().State == StateComponent.States.Inactivated)
            {
                return;
            }

            if (_spawnObject == null)
            {
                return;
            }

			// The era check applies only when enabling; disabling always goes through.
			if (state)
            {
                if (_spawnObject.tag == "Past" && Singleton<BGLevelManager>.Instance.IsFuture
                    || _spawnObject.tag == "Future" && !Singleton<BGLevelManager>.Instance.IsFuture)
                {
                    return;
                }
            }

			// false limits the search to components on active objects.
			MonoBehaviour[] scripts = _spawnObject.GetComponentsInChildren<MonoBehaviour>(false);
			foreach (MonoBehaviour obj in scripts)
			{
				try
				{
					// Exact type comparison keeps the activator components and the tilemap types
					// enabled; subclasses of these would not match.
					if (obj.GetType() != typeof(ActivateOnDistance) &&
						obj.GetType() != typeof(ActivateOnDistanceMovingEnemy) &&
						obj.GetType() != typeof(CreativeSpore.SuperTilemapEditor.STETilemap)
						&& obj.GetType() != typeof(CreativeSpore.SuperTilemapEditor.TilemapGroup)
						&& obj.GetType() != typeof(CreativeSpore.SuperTilemapEditor.TilemapChunk))
						obj.enabled = state;
						
				}
				catch {
					// A failure on one component is logged with this object's name, and the loop
					// goes on to the rest.
					Debug.Log("CATCH ERROR" + this.gameObject.name);
				}
				
			}

			Light[] lights = _spawnObject.GetComponentsInChildren<Light>(false);
			foreach (Light obj in lights)
			{
				obj.enabled = state;
			}

			ParticleSystem[] particleSystems = _spawnObject.GetComponentsInChildren<ParticleSystem>(false);

			foreach (ParticleSystem obj in particleSystems)
			{
				// Pause freezes particles where they are instead of clearing them, and Play
				// resumes them.
				if (state)
				{
					obj.Play();
				}
				else
				{
					obj.Pause();
				}
			}
		}

	}
}
