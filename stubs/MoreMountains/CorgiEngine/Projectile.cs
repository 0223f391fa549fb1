// Stand-in for Corgi Engine Projectile and DamageOnTouch (game's modified kit): projectiles move along their direction
// each fixed step and expire after LifeTime; damage zones hurt the Health they touch and push its controller back.
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Projectiles move each fixed step by Direction times Speed/10 and count their own lifetime in
	/// Update. DamageOnTouch hurts an enabled, non-invulnerable BGHealth on its target layers,
	/// pushes that object's controller away from their combined velocity, and may then damage or
	/// push itself.
	/// </summary>
	public class Projectile : MMPoolableObject
	{
		/// throw variants of the game's kit
		public enum ThrowDirection { Normal, Up, Down }

		public float Speed = 200f;
		public float Acceleration = 0f;
		public Vector3 Direction = Vector3.left;
		public bool DirectionCanBeChangedBySpawner = true;
		public Vector3 FlipValue = new Vector3(-1, 1, 1);
		public bool ProjectileIsFacingRight = true;
		/// the projectile takes the spawner's rotation
		public bool FaceDirection = true;
		/// the projectile turns with its velocity (game addition)
		public bool IsRotateByDirection = false;

		protected Vector3 _movement;
		protected float _initialSpeed;
		protected SpriteRenderer _spriteRenderer;
		protected DamageOnTouch _damageOnTouch;
		/// time since the projectile was enabled, against LifeTime
		protected float _timer = 0f;

		protected virtual void Awake()
		{
			_initialSpeed = Speed;
			_spriteRenderer = GetComponent<SpriteRenderer>();
			_damageOnTouch = GetComponent<DamageOnTouch>();
		}

		/// the lifetime is counted in Update (so that subclasses can hold it), not by the pool's timer
		protected override void OnEnable()
		{
			_timer = 0f;
			Speed = _initialSpeed;
		}

		protected override void Update()
		{
			_timer += Time.deltaTime;
			if (_timer > LifeTime && LifeTime > 0) { Destroy(); }
		}

		protected virtual void FixedUpdate()
		{
			Movement();
		}

		public virtual void Movement()
		{
			_movement = Direction * (Speed / 10) * Time.deltaTime;
			transform.Translate(_movement, Space.World);
			Speed += Acceleration * Time.deltaTime;
		}

		public virtual void SetDirection(Vector3 newDirection, Quaternion newRotation, bool spawnerIsFacingRight = true, ThrowDirection throwDirection = ThrowDirection.Normal, float overrideVelocityValue = 0f)
		{
			if (DirectionCanBeChangedBySpawner) { Direction = newDirection; }
			if (ProjectileIsFacingRight != spawnerIsFacingRight) { Flip(); }
			if (FaceDirection) { transform.rotation = newRotation; }
		}

		public virtual void Flip()
		{
			if (_spriteRenderer != null) { _spriteRenderer.flipX = !_spriteRenderer.flipX; }
			else { transform.localScale = Vector3.Scale(transform.localScale, FlipValue); }
			ProjectileIsFacingRight = !ProjectileIsFacingRight;
		}

		/// <summary>
		/// The body is empty in this stub, so the weapon is not kept; Corgi's Projectile stores the
		/// weapon it is given.
		/// </summary>
		public virtual void SetWeapon(Weapon newWeapon)
		{
		}

		public virtual void SetOwner(GameObject newOwner)
		{
			if (_damageOnTouch == null) { _damageOnTouch = GetComponent<DamageOnTouch>(); }
			if (_damageOnTouch != null)
			{
				_damageOnTouch.IgnoreGameObject(newOwner);
			}
		}
	}

	/// hurts the Health on the target layers it touches, unless that Health is invulnerable
	public class DamageOnTouch : MonoBehaviour
	{
		public enum KnockbackStyles { NoKnockback, SetForce, AddForce }

		public LayerMask TargetLayerMask;
		public int DamageCaused = 10;
		public KnockbackStyles DamageCausedKnockbackType = KnockbackStyles.SetForce;
		public Vector2 DamageCausedKnockbackForce = new Vector2(10, 2);
		public float InvincibilityDuration = 0.5f;
		public int DamageTakenEveryTime = 0;
		public int DamageTakenDamageable = 0;
		public int DamageTakenNonDamageable = 0;
		public KnockbackStyles DamageTakenKnockbackType = KnockbackStyles.NoKnockback;
		public Vector2 DamageTakenKnockbackForce = Vector2.zero;
		public float DamageTakenInvincibilityDuration = 0.5f;

		protected Vector3 _lastPosition;
		protected Vector2 _velocity;
		protected Vector2 _knockbackForce;
		protected BGHealth _colliderHealth;
		protected CorgiController _colliderCorgiController;
		protected CorgiController _corgiController;
		protected BGHealth _health;
		protected List<GameObject> _ignoredGameObjects = new List<GameObject>();

		protected virtual void Awake()
		{
			_health = GetComponent<BGHealth>();
			_corgiController = GetComponent<CorgiController>();
			_lastPosition = transform.position;
		}

		protected virtual void Update()
		{
			if (Time.deltaTime > 0) { _velocity = (_lastPosition - transform.position) / Time.deltaTime; }
			_lastPosition = transform.position;
		}

		public virtual void IgnoreGameObject(GameObject newIgnoredGameObject)
		{
			if (newIgnoredGameObject != null && !_ignoredGameObjects.Contains(newIgnoredGameObject)) { _ignoredGameObjects.Add(newIgnoredGameObject); }
		}

		protected virtual void OnTriggerStay2D(Collider2D collider)
		{
			Colliding(collider);
		}

		protected virtual void OnTriggerEnter2D(Collider2D collider)
		{
			Colliding(collider);
		}

		/// <summary>
		/// Corgi's DamageOnTouch also plays feedbacks and offers more damage options. This stub
		/// only applies damage, knockback and self-damage.
		/// </summary>
		protected virtual void Colliding(Collider2D collider)
		{
			if (!isActiveAndEnabled || collider == null) { return; }
			if (_ignoredGameObjects.Contains(collider.gameObject)) { return; }
			if (((1 << collider.gameObject.layer) & TargetLayerMask.value) == 0) { return; }
			_colliderHealth = collider.gameObject.GetComponent<BGHealth>();
			if (_colliderHealth != null && _colliderHealth.enabled)
			{
				if (_colliderHealth.CurrentHealth > 0 && !_colliderHealth.Invulnerable) { OnCollideWithDamageable(_colliderHealth); }
			}
			else
			{
				OnCollideWithNonDamageable();
			}
		}

		protected virtual void OnCollideWithDamageable(BGHealth health)
		{
			_colliderCorgiController = health.gameObject.GetComponent<CorgiController>();
			if (_colliderCorgiController != null && DamageCausedKnockbackForce != Vector2.zero)
			{
				Vector2 totalVelocity = _colliderCorgiController.Speed + _velocity;
				_knockbackForce.x = -1f * Mathf.Sign(totalVelocity.x) * DamageCausedKnockbackForce.x;
				_knockbackForce.y = DamageCausedKnockbackForce.y;
				if (DamageCausedKnockbackType == KnockbackStyles.SetForce) { _colliderCorgiController.SetForce(_knockbackForce); }
				if (DamageCausedKnockbackType == KnockbackStyles.AddForce) { _colliderCorgiController.AddForce(_knockbackForce); }
			}
			((Health)_colliderHealth).Damage(DamageCaused, gameObject, InvincibilityDuration, InvincibilityDuration);
			SelfDamage(DamageTakenEveryTime + DamageTakenDamageable);
		}

		protected virtual void OnCollideWithNonDamageable()
		{
			SelfDamage(DamageTakenEveryTime + DamageTakenNonDamageable);
		}

		protected virtual void SelfDamage(int damage)
		{
			if (_health != null && damage > 0) { ((Health)_health).Damage(damage, gameObject, 0f, DamageTakenInvincibilityDuration); }
			if (_corgiController != null && DamageTakenKnockbackType != KnockbackStyles.NoKnockback)
			{
				if (DamageTakenKnockbackType == KnockbackStyles.SetForce) { _corgiController.SetForce(DamageTakenKnockbackForce); }
				if (DamageTakenKnockbackType == KnockbackStyles.AddForce) { _corgiController.AddForce(DamageTakenKnockbackForce); }
			}
		}
	}
}
