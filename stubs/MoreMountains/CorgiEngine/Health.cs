// Stand-in for Corgi Engine Health (game's modified kit): keeps health, takes damage, kills and revives, and tells the
// character, the level manager and the listeners as Corgi does.
using System.Collections;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class Health : MonoBehaviour
	{
		public int CurrentHealth;
		public bool Invulnerable = false;
		public int InitialHealth = 10;
		public int MaximumHealth = 10;
		public GameObject HurtEffect;
		public GameObject DeathEffect;
		public bool FlickerSpriteOnHit = true;
		public Color FlickerColor = new Color32(255, 20, 20, 255);
		public Vector2 DeathForce = new Vector2(0, 10);
		public bool CollisionsOffOnDeath = true;
		public float DelayBeforeDestruction = 0f;
		public bool DestroyOnDeath = true;

		public delegate void OnHitDelegate();
		public OnHitDelegate OnHit;
		public delegate void OnReviveDelegate();
		public OnReviveDelegate OnRevive;
		public delegate void OnDeathDelegate();
		public OnDeathDelegate OnDeath;

		protected Color _initialColor;
		protected Renderer _renderer;
		protected Character _character;
		protected BGCorgiController _controller;
		protected Collider2D _collider2D;
		protected Animator _animator;
		protected AutoRespawn _autoRespawn;
		protected bool _initialized = false;

		protected virtual void Start()
		{
			Initialization();
		}

		protected virtual void Initialization()
		{
			_character = GetComponent<Character>();
			_renderer = GetComponent<SpriteRenderer>();
			if (_character != null && _character.CharacterModel != null && _character.CharacterModel.GetComponentInChildren<Renderer>() != null)
			{
				_renderer = _character.CharacterModel.GetComponentInChildren<Renderer>();
			}
			if (_renderer != null && _renderer.material != null) { _initialColor = _renderer.material.color; }
			_controller = GetComponent<BGCorgiController>();
			_collider2D = GetComponent<Collider2D>();
			_autoRespawn = GetComponent<AutoRespawn>();
			if (_animator == null) { _animator = GetComponent<Animator>(); }
			_initialized = true;
			CurrentHealth = InitialHealth;
			DamageEnabled();
			UpdateHealthBar(false);
		}

		protected virtual void OnEnable()
		{
			CurrentHealth = InitialHealth;
			DamageEnabled();
			UpdateHealthBar(false);
		}

		/// takes damage; while invulnerable, only what BGHealth lets through: a hit of 50 or more (BGHealth hands it on cut
		/// down to the health left, so a hit that takes all the health left passes too); at zero a player goes through
		/// LevelManager.KillPlayer, anything else is killed
		public virtual void Damage(int damage, GameObject instigator, float flickerDuration, float invincibilityDuration)
		{
			// Corgi Engine's Health returns on any damage while Invulnerable. Here 30 damage on 20
			// health still lands, because 30 is not below 20, while 10 damage on 20 health is
			// ignored.
			if (Invulnerable && damage < 50 && damage < CurrentHealth) { return; }
			if (CurrentHealth <= 0 && InitialHealth != 0) { return; }

			CurrentHealth -= damage;
			if (OnHit != null) { OnHit(); }
			if (CurrentHealth < 0) { CurrentHealth = 0; }

			if (invincibilityDuration > 0)
			{
				DamageDisabled();
				StartCoroutine(DamageEnabled(invincibilityDuration));
			}

			if (_animator != null) { _animator.SetTrigger("Damage"); }
			if (HurtEffect != null) { Instantiate(HurtEffect, transform.position, transform.rotation); }
			if (FlickerSpriteOnHit && flickerDuration > 0) { FlickOnHit(flickerDuration); }

			UpdateHealthBar(true);

			if (CurrentHealth <= 0)
			{
				CurrentHealth = 0;
				if (_character != null && _character.CharacterType == Character.CharacterTypes.Player && LevelManager.Instance != null)
				{
					LevelManager.Instance.KillPlayer(_character);
					return;
				}
				Kill();
			}
		}

		/// flickers the renderer's colour for the duration (game addition)
		public virtual void FlickOnHit(float duration)
		{
			if (_renderer == null || duration <= 0 || !gameObject.activeInHierarchy) { return; }
			StartCoroutine(Flicker(_renderer, _initialColor, FlickerColor, 0.05f, duration));
		}

		protected virtual IEnumerator Flicker(Renderer renderer, Color initialColor, Color flickerColor, float flickerSpeed, float flickerDuration)
		{
			if (renderer == null || renderer.material == null) { yield break; }
			float flickerStop = Time.time + flickerDuration;
			while (Time.time < flickerStop)
			{
				renderer.material.color = flickerColor;
				yield return new WaitForSeconds(flickerSpeed);
				renderer.material.color = initialColor;
				yield return new WaitForSeconds(flickerSpeed);
			}
			renderer.material.color = initialColor;
		}

		public virtual void Kill()
		{
			CurrentHealth = 0;
			DamageDisabled();
			if (DeathEffect != null) { Instantiate(DeathEffect, transform.position, transform.rotation); }
			if (OnDeath != null) { OnDeath(); }

			if (_controller != null)
			{
				if (CollisionsOffOnDeath) { _controller.CollisionsOff(); }
				_controller.ResetParameters();
				if (DeathForce != Vector2.zero)
				{
					_controller.GravityActive(true);
					_controller.SetForce(DeathForce);
				}
			}

			if (_character != null)
			{
				_character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Dead);
				_character.Reset();
				if (_character.CharacterType == Character.CharacterTypes.Player) { return; }
			}

			if (DelayBeforeDestruction > 0f) { Invoke("DestroyObject", DelayBeforeDestruction); }
			else { DestroyObject(); }
		}

		public virtual void Revive()
		{
			if (!_initialized) { return; }
			if (_collider2D != null) { _collider2D.enabled = true; }
			if (_controller != null)
			{
				_controller.CollisionsOn();
				_controller.SetForce(Vector2.zero);
				_controller.ResetParameters();
			}
			if (_character != null && _character.ConditionState != null)
			{
				_character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
			}
			Initialization();
			UpdateHealthBar(false);
			if (OnRevive != null) { OnRevive(); }
		}

		/// the object is turned inactive (or handed to its AutoRespawn) so that it can come back
		protected virtual void DestroyObject()
		{
			if (_autoRespawn != null) { _autoRespawn.Kill(); return; }
			if (DestroyOnDeath) { gameObject.SetActive(false); }
		}

		public virtual void GetHealth(int health, GameObject instigator)
		{
			CurrentHealth = Mathf.Min(CurrentHealth + health, MaximumHealth);
			UpdateHealthBar(true);
		}

		public virtual void ResetHealthToMaxHealth()
		{
			CurrentHealth = MaximumHealth;
			UpdateHealthBar(false);
		}

		/// the game's HUD reads CurrentHealth itself; nothing to draw here
		protected virtual void UpdateHealthBar(bool show)
		{
		}

		public virtual void DamageDisabled()
		{
			Invulnerable = true;
		}

		public virtual void DamageEnabled()
		{
			Invulnerable = false;
		}

		public virtual IEnumerator DamageEnabled(float delay)
		{
			yield return new WaitForSeconds(delay);
			Invulnerable = false;
		}
	}
}
