using UnityEngine;
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections.Generic;

namespace MoreMountains.InventoryEngine
{
	/// <summary>
	/// An object to place in the scene (requires a 2D collider) that will be able to target a Character's Inventory and feed it with the targeted item(s), after checks (if there's enough space left for example).
	/// </summary>
	public class BGItemPicker : ItemPicker
	{
		[Header("Event")]
		public UnityEngine.Events.UnityEvent EventOnPick;
		
		public bool DisableOnPick;
		public bool DestroyOnPick;
		public GameObject Effect;

		[Space(10)]
		[Header("Sounds")]
		public string CoreSfxName;
		public string CoreStopSfxName;
		public string PickSfxName;
		
		protected float _time;
		protected float _timeSpawned;
		/// <summary>
		/// Pickable refuses for half a second after Start or Reset, so a freshly spawned item
		/// cannot be taken at once.
		/// </summary>
		protected const float _timeBeforeCanBeTaken = .5f;
		protected bool _isMagnetized;
		protected bool _spawnMovementFinished;
		public IEnumerator Coroutine { get; set; }
			
		protected Vector2 _offset = new Vector2(0.1f, 0.1f);
		private Vector2 _velocity = Vector2.zero;
		protected Vector3 _startPos = Vector3.zero;
		protected Vector2 _amplitude = new Vector2(0f, 0.04f);
		protected Vector2 _period = new Vector2(0.1f, 0.4f);
		protected const float _smoothTime = 0.05f;
		protected const float _maxSpeed = 8f;
		protected const float _minDistanceToTake = 0.09f;
		public bool WorksWithMagnet = true;
		public bool IdleMovement = true;
		protected int _initialQuantity;
		
		protected bool _wasStarted;
		protected StateComponent _stateComponent;

		/// <summary>
		/// On start we initialize our object
		/// </summary>
		protected override void Start()
		{
			base.Start();

			// Reset records the quantity set on this object the first time and restores it on
			// later resets.
			Reset();

			_stateComponent = GetComponent<StateComponent>();
			if (_stateComponent == null && gameObject.transform.parent != null)
			{
				_stateComponent = gameObject.transform.parent.GetComponent<StateComponent>();
			}

			_wasStarted = true;
		}

		/// <summary>
		/// Triggered when something enters the ItemPicker's collider
		/// </summary>
		/// <param name="collider">Object entering the trigger.</param>
		public override void OnTriggerEnter2D(Collider2D collider)
		{
			//we interrupt the base function because we don't want to take unless coming in contact with the magnetic field
		}

		
		/// <summary>
		/// Triggered when something enters the ItemPicker's collider
		/// </summary>
		/// <param name="collider">Object entering the trigger.</param>
		public void OnTriggerStay2D(Collider2D collider)
		{
			// The magnetic field only marks the item; FixedUpdate flies it to the player once the
			// spawn movement has finished.
			if (collider.gameObject.tag == "MagneticField")
			{
				if (Pickable() && WorksWithMagnet)
				{
					_isMagnetized = true;
					StopCoroutine();
				}
				return;
			}
			
			// Items that ignore the magnet are picked by direct contact with the player instead.
			if(!WorksWithMagnet)
			{
				if (collider.tag != "Player")
				{
					return;
				}

				Pick(Item.TargetInventoryName);
			}
		}

		/// <summary>
		/// Resets this instance and makes it take its initial values
		/// </summary>
		public void Reset()
		{
			StopCoroutine();

			_isMagnetized = false;
			_spawnMovementFinished = false;
			_velocity = Vector2.zero;
			_time = 0;
			_timeSpawned = Time.time;
			_startPos = Vector3.zero;
			_pickedQuantity = 0;
			// Captured only while below 1, so a quantity lowered by the ammo cap in Pickable is
			// undone here rather than becoming the new initial value.
			if (_initialQuantity < 1)
			{
				_initialQuantity = Quantity; //per-object quantity
			}
			Quantity = _initialQuantity; //initial quantity
		}

		public void StopCoroutine()
		{
			if (Coroutine != null)
			{
				StopCoroutine(Coroutine);
				Coroutine = null;
			}
		}

		public void StopSpawningMovement()
		{
			StopCoroutine();
			_spawnMovementFinished = true;
		}

		private void FixedUpdate()
		{
			//if magnetized and really close, ignore velocity, snap to player
			if (_isMagnetized && _spawnMovementFinished && Pickable())
			{			
				// SmoothDamp eases toward a point 0.1 units up and right of the player, at most 8
				// units per second, settling in roughly 0.05 s; within 0.09 units the pick is
				// attempted.
				Vector2 playerPosition = LevelManager.Instance.Players[0].gameObject.transform.position;
				playerPosition += _offset;
				this.transform.position = Vector2.SmoothDamp(transform.position, playerPosition, ref _velocity, _smoothTime, _maxSpeed, Time.deltaTime);
				
				if (Vector2.Distance(this.transform.position, playerPosition) < _minDistanceToTake)
				{
					Pick(Item.TargetInventoryName);
				}
			}
			else if (_spawnMovementFinished)
			{
				//idle vertical movement
				if (_startPos == Vector3.zero)
				{
					_startPos = transform.position;
					_time = 0;
				}
				
				if (IdleMovement)
				{
					// With amplitude (0, 0.04) and period 0.4, the item only bobs vertically, by
					// 0.04 units, one full cycle every 2π × 0.4 ≈ 2.5 s.
					transform.position = new Vector3(
						_startPos.x + _amplitude.x * Mathf.Sin(_time / _period.x),
						_startPos.y + _amplitude.y * Mathf.Sin(_time / _period.y),
						transform.position.z);
				}
				
				_time += Time.deltaTime;
			}
		}
		/// <summary>
		/// Whether or not the item is pickable now
		/// </summary>
		/// <returns></returns>
		public override bool Pickable()
		{
			if (Time.time < _timeSpawned + _timeBeforeCanBeTaken)
			{
				return false;
			}

			// Ammo is taken only if a carried weapon matches the item's ParentWeapon and is not
			// full.
			if (Item.ItemClass == ItemClasses.Ammo)
			{
				BGCharacterHandleWeapon characterHandleWeapon = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacterHandleWeapon>();

				bool sameWeapon = false;
				for (int i = 0; i < characterHandleWeapon.Weapons.Count; i++)
				{
					if (characterHandleWeapon.Weapons[i].GetComponent<Weapon>().InventoryItem == Item.ParentWeapon)
					{
						sameWeapon = true;
						int currentAmmo = characterHandleWeapon.Weapons[i].GetComponent<BGProjectileWeapon>().gameObject
							.GetComponent<WeaponAmmo>().CurrentAmmoAvailable;
						int maxAmmo = characterHandleWeapon.Weapons[i].GetComponent<BGProjectileWeapon>().gameObject
							.GetComponent<WeaponAmmo>().MaxAmmo;
						if (currentAmmo == maxAmmo)
						{
							return false;
						}

						// Quantity is trimmed to the free room, e.g. max 30, current 25, quantity
						// 10 gives 5.
						if (Quantity + currentAmmo > maxAmmo)
						{
							Quantity = maxAmmo - currentAmmo;
						}
					}
				}

				if (!sameWeapon)
				{
					return false;
				}
			}

			return base.Pickable();
		}
		
		/// <summary>
		/// When the pick succeeds, we trigger our events and effects and call our base picksuccess
		/// </summary>
		protected override void PickSuccess()
		{
			if (EventOnPick != null)
			{
				EventOnPick.Invoke();
			}
			Effects();
			// Disabling runs OnDisable straight away; Destroy takes effect at the end of the
			// frame, so base.PickSuccess still runs.
			if (DisableOnPick)
			{
				gameObject.SetActive(false);
			}
			if (DestroyOnPick)
			{
				Destroy(this.gameObject);
			}

			base.PickSuccess();


			MMEventManager.TriggerEvent(new CorgiEngineGameEvent(GameMethods.TakeOrUseInventoryItem));
		}

		protected virtual void Effects()
		{
			SoundManager.Instance.PlaySound(PickSfxName, LevelManager.Instance.Players[0].gameObject);

			if (Effect != null)
			{
				Helpers.PlayParticle(Effect, this.gameObject);
			}
		}

		/// <summary>
		/// When the object is enabled, we initialize it and play a sound if needed
		/// </summary>
		public void OnEnable()
		{
			// OnEnable fires before Start, so nothing is played or initialized until Start has
			// run.
			if (_wasStarted) 
			{

				// An activated state plays the core sound; any other state, or no StateComponent,
				// plays the stop sound.
				if ((_stateComponent && _stateComponent.State == StateComponent.States.Activated))
				{

					if (CoreSfxName != "" && SoundManager.Instance != null)
					{
						SoundManager.Instance.PlaySound(CoreSfxName, this.gameObject);
					}

				}
				else
				{
					if (CoreStopSfxName != "" && SoundManager.Instance != null)
					{
						SoundManager.Instance.PlaySound(CoreStopSfxName, this.gameObject);
					}
				}
				Initialization();
			}
		}

		/// <summary>
		/// When the object is disabled, we play a sound if needed
		/// </summary>
		protected void OnDisable()
		{
			if (CoreStopSfxName != "" && SoundManager.Instance != null)
			{
				SoundManager.Instance.PlaySound(CoreStopSfxName, this.gameObject);
			}

			if (_wasStarted) 
			{
				Initialization();
			}
		}
	}
}
