// Stand-in for Corgi Engine weapons (game's modified kit): Weapon, ProjectileWeapon, MeleeWeapon, WeaponAim, WeaponAmmo,
// WeaponIK, InventoryEngineWeapon and the CharacterHandleWeapon ability. Weapons keep their state; a projectile weapon
// spawns its projectiles from its MMSimpleObjectPooler, a melee weapon switches its damage area on and off.
using System.Collections.Generic;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Gives the character's weapon ability a small weapon set. CharacterHandleWeapon instantiates
	/// a weapon under its attachment and passes shoot input to it. A projectile weapon spawns one
	/// pooled projectile per use, and a melee weapon switches its damage area on until input stops.
	/// Reload, ammo, aim input and hand IK do little or nothing in this stub.
	/// </summary>
	public class Weapon : MonoBehaviour
	{
		public enum WeaponStates { WeaponIdle, WeaponStart, WeaponUse, WeaponStop }

		/// the inventory item this weapon stands for (game addition)
		public InventoryItem InventoryItem;
		public Vector3 WeaponAttachmentOffset = Vector3.zero;
		public Transform LeftHandHandle;
		public Transform RightHandHandle;
		public float TimeBetweenUses = 1f;
		public bool FlipWeaponOnCharacterFlip = true;

		public Character Owner { get; protected set; }
		public bool Flipped { get; set; }
		public MMStateMachine<WeaponStates> WeaponState;

		protected float _lastShootRequestAt = -float.MaxValue;
		protected SpriteRenderer _spriteRenderer;

		public virtual void Initialization()
		{
			WeaponState = new MMStateMachine<WeaponStates>(gameObject, true);
			WeaponState.ChangeState(WeaponStates.WeaponIdle);
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}

		public virtual void SetOwner(Character newOwner)
		{
			Owner = newOwner;
		}

		/// starts a use if the time between uses has passed
		public virtual void WeaponInputStart()
		{
			if (WeaponState == null) { Initialization(); }
			// Corgi's Weapon runs each use through its state machine, with delays, ammo and
			// reloading. This stub calls WeaponUse at once whenever TimeBetweenUses has passed
			// since the last accepted request.
			if (Time.time - _lastShootRequestAt < TimeBetweenUses) { return; }
			_lastShootRequestAt = Time.time;
			WeaponState.ChangeState(WeaponStates.WeaponUse);
			WeaponUse();
		}

		public virtual void WeaponInputStop()
		{
			if (WeaponState == null) { return; }
			TurnWeaponOff();
		}

		public virtual void WeaponUse() { }

		protected virtual void TurnWeaponOn()
		{
			WeaponState.ChangeState(WeaponStates.WeaponStart);
		}

		public virtual void TurnWeaponOff()
		{
			if (WeaponState != null) { WeaponState.ChangeState(WeaponStates.WeaponIdle); }
		}

		/// <summary>
		/// The body is empty in this stub; Corgi's Weapon starts a reload here.
		/// </summary>
		public virtual void InitiateReloadWeapon() { }

		public virtual void FlipWeapon()
		{
			Flipped = !Flipped;
			SetFlipWeaponModel(Flipped);
		}

		/// mirrors the weapon's sprite (game addition)
		public virtual void SetFlipWeaponModel(bool flipped)
		{
			if (_spriteRenderer == null) { _spriteRenderer = GetComponent<SpriteRenderer>(); }
			if (_spriteRenderer != null) { _spriteRenderer.flipX = flipped; }
		}
	}

	/// a weapon that fires pooled projectiles in the owner's facing direction
	public class ProjectileWeapon : Weapon
	{
		public Vector3 ProjectileSpawnOffset = Vector3.zero;
		public MMObjectPooler ObjectPooler { get; set; }

		public override void Initialization()
		{
			base.Initialization();
			if (ObjectPooler == null) { ObjectPooler = GetComponent<MMObjectPooler>(); }
		}

		public override void WeaponUse()
		{
			base.WeaponUse();
			SpawnProjectile(transform.position + ProjectileSpawnOffset);
		}

		public virtual GameObject SpawnProjectile(Vector3 spawnPosition)
		{
			if (ObjectPooler == null) { return null; }
			GameObject nextGameObject = ObjectPooler.GetPooledGameObject();
			if (nextGameObject == null) { return null; }
			nextGameObject.transform.position = spawnPosition;
			Projectile projectile = nextGameObject.GetComponent<Projectile>();
			if (projectile != null)
			{
				projectile.SetWeapon(this);
				if (Owner != null) { projectile.SetOwner(Owner.gameObject); }
			}
			nextGameObject.SetActive(true);
			if (projectile != null)
			{
				bool facingRight = Owner == null || Owner.IsFacingRight;
				projectile.SetDirection(facingRight ? Vector3.right : Vector3.left, transform.rotation, facingRight);
			}
			return nextGameObject;
		}
	}

	/// a weapon whose damage area is active while it is used
	public class MeleeWeapon : Weapon
	{
		public GameObject DamageArea;

		public override void WeaponUse()
		{
			base.WeaponUse();
			TurnWeaponOn();
		}

		protected override void TurnWeaponOn()
		{
			base.TurnWeaponOn();
			// Corgi's MeleeWeapon enables its damage area for a set duration after an initial
			// delay. This stub leaves the area active until WeaponInputStop.
			if (DamageArea != null) { DamageArea.SetActive(true); }
		}

		public override void WeaponInputStop()
		{
			base.WeaponInputStop();
			if (DamageArea != null) { DamageArea.SetActive(false); }
		}
	}

	/// the ammo a weapon holds
	public class WeaponAmmo : MonoBehaviour
	{
		/// <summary>
		/// WeaponAmmo only holds values in this stub; Corgi's WeaponAmmo also draws ammo from an
		/// inventory.
		/// </summary>
		public int MaxAmmo = 100;
		public int CurrentAmmoAvailable { get; set; }
	}

	/// where the character's hands hold the weapon
	public class WeaponIK : MonoBehaviour
	{
		/// <summary>
		/// The body is empty in this stub, so no hand positions are applied, unlike Corgi's
		/// WeaponIK.
		/// </summary>
		public virtual void SetHandles(Transform leftHand, Transform rightHand)
		{
		}
	}

	/// turns a weapon toward its aim, within angle limits
	public class WeaponAim : MonoBehaviour
	{
		public enum RotationModes { Free, Strict4Directions, Strict8Directions }

		public RotationModes RotationMode = RotationModes.Free;
		public float MinimumAngle = -180f;
		public float MaximumAngle = 180f;
		public float WeaponRotationSpeed = 0f;

		public float CurrentAngle { get; protected set; }

		protected Weapon _weapon;
		protected Vector3 _currentAim = Vector3.zero;
		protected Vector3 _direction;
		protected Quaternion _lookRotation;
		protected float[] _possibleAngleValues;
		protected float _additionalAngle;

		protected virtual void Start()
		{
			_weapon = GetComponent<Weapon>();
			if (RotationMode == RotationModes.Strict4Directions) { _possibleAngleValues = new float[] { -180f, -90f, 0f, 90f, 180f }; }
			if (RotationMode == RotationModes.Strict8Directions) { _possibleAngleValues = new float[] { -180f, -135f, -90f, -45f, 0f, 45f, 90f, 135f, 180f }; }
		}

		protected virtual void Update()
		{
			if (_weapon == null || _weapon.Owner == null) { return; }
			_direction = _weapon.Owner.IsFacingRight ? Vector3.right : Vector3.left;
			DetermineWeaponRotation();
		}

		protected virtual void LateUpdate() { }

		protected virtual void DetermineWeaponRotation()
		{
			// Nothing sets _currentAim in this stub, so the weapon always gets angle 0 and the
			// identity rotation. Corgi's WeaponAim takes its aim from input or the mouse.
			if (_currentAim == Vector3.zero)
			{
				CurrentAngle = 0;
				RotateWeapon(Quaternion.identity);
				return;
			}
			CurrentAngle = Mathf.Clamp(Mathf.Atan2(_currentAim.y, _currentAim.x) * Mathf.Rad2Deg + _additionalAngle, MinimumAngle, MaximumAngle);
			_lookRotation = Quaternion.Euler(CurrentAngle * Vector3.forward);
			RotateWeapon(_lookRotation);
		}

		protected virtual void RotateWeapon(Quaternion newRotation)
		{
			if (WeaponRotationSpeed == 0f) { transform.rotation = newRotation; }
			else { transform.rotation = Quaternion.Lerp(transform.rotation, newRotation, WeaponRotationSpeed * Time.deltaTime); }
		}
	}

	/// an inventory item that equips its weapon on the player's CharacterHandleWeapon
	public class InventoryEngineWeapon : InventoryItem
	{
		public Weapon EquippableWeapon;

		public override bool Equip()
		{
			EquipWeapon(EquippableWeapon);
			return true;
		}

		protected virtual void EquipWeapon(Weapon newWeapon)
		{
			if (LevelManager.Instance == null || LevelManager.Instance.Players == null || LevelManager.Instance.Players.Count == 0) { return; }
			CharacterHandleWeapon characterHandleWeapon = LevelManager.Instance.Players[0].GetComponent<CharacterHandleWeapon>();
			if (characterHandleWeapon != null) { characterHandleWeapon.ChangeWeapon(newWeapon, ItemID); }
		}
	}

	/// lets the character hold and use a weapon
	public class CharacterHandleWeapon : CharacterAbility
	{
		public Weapon InitialWeapon;
		public Transform WeaponAttachment;
		public bool CanPickupWeapons = true;

		public Weapon CurrentWeapon { get; set; }
		/// the weapons the character carries (game addition)
		public List<GameObject> Weapons = new List<GameObject>();

		protected WeaponAim _aimableWeapon;
		protected WeaponIK _weaponIK;

		protected override void Initialization()
		{
			base.Initialization();
			_weaponIK = GetComponentInChildren<WeaponIK>();
			if (WeaponAttachment == null) { WeaponAttachment = transform; }
			if (InitialWeapon != null) { ChangeWeapon(InitialWeapon, InitialWeapon.name); }
		}

		protected override void HandleInput()
		{
			if (_inputManager.ShootButton.State.CurrentState == MMInput.ButtonStates.ButtonDown) { ShootStart(); }
			if (_inputManager.ShootButton.State.CurrentState == MMInput.ButtonStates.ButtonUp) { ShootStop(); }
			if (_inputManager.ReloadButton.State.CurrentState == MMInput.ButtonStates.ButtonDown) { Reload(); }
		}

		public virtual void ShootStart()
		{
			if (!AbilityPermitted || CurrentWeapon == null || _condition.CurrentState != CharacterStates.CharacterConditions.Normal) { return; }
			PlayAbilityStartSfx();
			CurrentWeapon.WeaponInputStart();
		}

		public virtual void ShootStop()
		{
			if (CurrentWeapon == null) { return; }
			CurrentWeapon.WeaponInputStop();
		}

		public virtual void Reload()
		{
			if (CurrentWeapon != null) { CurrentWeapon.InitiateReloadWeapon(); }
		}

		/// replaces the current weapon by an instance of the new one held at the attachment
		public virtual void ChangeWeapon(Weapon newWeapon, string weaponID, bool combo = false)
		{
			if (CurrentWeapon != null)
			{
				ShootStop();
				Destroy(CurrentWeapon.gameObject);
			}
			if (newWeapon == null)
			{
				CurrentWeapon = null;
				return;
			}
			CurrentWeapon = Instantiate(newWeapon, WeaponAttachment.position + newWeapon.WeaponAttachmentOffset, WeaponAttachment.rotation);
			CurrentWeapon.transform.parent = WeaponAttachment;
			CurrentWeapon.SetOwner(_character);
			_aimableWeapon = CurrentWeapon.GetComponent<WeaponAim>();
			if (_weaponIK != null) { _weaponIK.SetHandles(CurrentWeapon.LeftHandHandle, CurrentWeapon.RightHandHandle); }
			CurrentWeapon.Initialization();
			if (_character != null && !_character.IsFacingRight) { CurrentWeapon.FlipWeapon(); }
		}

		public override void Flip()
		{
			if (CurrentWeapon != null && CurrentWeapon.FlipWeaponOnCharacterFlip) { CurrentWeapon.FlipWeapon(); }
		}
	}

	/// binds the character to its main and weapon inventories (Inventory Engine)
	public class CharacterInventory : CharacterAbility, MMEventListener<MMInventoryEvent>
	{
		public string MainInventoryName = "MainInventory";
		public string WeaponInventoryName = "WeaponInventory";
		public string AmmoInventoryName = "AmmoInventory";

		public Inventory MainInventory { get; set; }
		public Inventory WeaponInventory { get; set; }
		public Inventory AmmoInventory { get; set; }

		protected CharacterHandleWeapon _characterHandleWeapon;

		protected override void Initialization()
		{
			base.Initialization();
			Setup();
		}

		protected virtual void Setup()
		{
			GrabInventories();
			if (_characterHandleWeapon == null) { _characterHandleWeapon = GetComponent<CharacterHandleWeapon>(); }
		}

		protected virtual void GrabInventories()
		{
			if (MainInventory == null) { MainInventory = FindInventory(MainInventoryName); }
			if (WeaponInventory == null) { WeaponInventory = FindInventory(WeaponInventoryName); }
			if (AmmoInventory == null) { AmmoInventory = FindInventory(AmmoInventoryName); }
		}

		protected static Inventory FindInventory(string inventoryName)
		{
			GameObject inventoryObject = GameObject.Find(inventoryName);
			return inventoryObject != null ? inventoryObject.GetComponent<Inventory>() : null;
		}

		/// equips the first item with that ID found in the main or weapon inventory
		public virtual void EquipWeapon(string weaponID)
		{
			foreach (Inventory inventory in new[] { MainInventory, WeaponInventory })
			{
				if (inventory == null) { continue; }
				foreach (InventoryItem item in inventory.Content)
				{
					if (!InventoryItem.IsNull(item) && item.ItemID == weaponID)
					{
						item.Equip();
						return;
					}
				}
			}
		}

		public virtual void OnMMEvent(MMInventoryEvent inventoryEvent)
		{
			if (inventoryEvent.InventoryEventType == MMInventoryEventType.InventoryLoaded
				&& inventoryEvent.TargetInventoryName == WeaponInventoryName)
			{
				Setup();
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			this.MMEventStartListening<MMInventoryEvent>();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			this.MMEventStopListening<MMInventoryEvent>();
		}
	}
}
