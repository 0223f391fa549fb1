// Stand-in for Corgi Engine CheckPoint, Respawnable and AutoRespawn (game's modified kit): spawn points that put the
// player back and revive the objects assigned to them.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// objects told when the player respawns at the checkpoint they are assigned to
	public interface Respawnable
	{
		void OnPlayerRespawn(CheckPoint checkpoint, Character player);
	}

	public class CheckPoint : MonoBehaviour
	{
		public Character.FacingDirections FacingDirection = Character.FacingDirections.Right;
		/// localization key of the place (game addition)
		public string LocationName = "";
		/// which additive scene part holds this checkpoint (game addition)
		public int AdditiveScenePart = 0;
		/// the lighting context the checkpoint sits in (game additions)
		public bool IsInOutdoor = false;
		public bool IsInHouse = false;
		public bool IsInTemple = false;
		public bool IsInCave = false;
		public bool IsChamberCheckpoint = false;
		public string ChamberName = "";

		protected List<Respawnable> _listeners;
		protected bool _reached = false;

		protected virtual void Awake()
		{
			_listeners = new List<Respawnable>();
		}

		/// puts the player here and tells the assigned objects
		public virtual void SpawnPlayer(Character player)
		{
			player.RespawnAt(transform, FacingDirection);
			if (_listeners == null) { return; }
			foreach (Respawnable listener in _listeners)
			{
				listener.OnPlayerRespawn(this, player);
			}
		}

		public virtual void AssignObjectToCheckPoint(Respawnable listener)
		{
			if (_listeners == null) { _listeners = new List<Respawnable>(); }
			_listeners.Add(listener);
		}

		protected virtual void OnTriggerEnter2D(Collider2D collider)
		{
			Character character = collider.GetComponent<Character>();
			if (character == null || character.CharacterType != Character.CharacterTypes.Player || LevelManager.Instance == null) { return; }
			LevelManager.Instance.SetCurrentCheckpoint(this);
			_reached = true;
		}
	}

	/// brings a killed object back when the player respawns, or after a delay
	public class AutoRespawn : MonoBehaviour, Respawnable
	{
		public bool RespawnOnPlayerRespawn = true;
		public float AutoRespawnDuration = 0f;

		public delegate void OnReviveDelegate();
		public OnReviveDelegate OnRevive;

		protected MonoBehaviour[] _otherComponents;
		protected Collider2D _collider2D;
		protected Renderer _renderer;
		protected Health _health;
		protected bool _reviving = false;
		protected float _timeOfDeath = 0f;

		protected virtual void Start()
		{
			_otherComponents = GetComponents<MonoBehaviour>();
			_collider2D = GetComponent<Collider2D>();
			_renderer = GetComponent<Renderer>();
			_health = GetComponent<Health>();
		}

		public virtual void OnPlayerRespawn(CheckPoint checkpoint, Character player)
		{
			if (!RespawnOnPlayerRespawn) { return; }
			if (_health != null) { _health.Revive(); }
			Revive();
		}

		protected virtual void Update()
		{
			if (_reviving && _timeOfDeath + AutoRespawnDuration < Time.time)
			{
				_reviving = false;
				if (_health != null) { _health.Revive(); }
				Revive();
			}
		}

		public virtual void Kill()
		{
			if (AutoRespawnDuration <= 0f)
			{
				gameObject.SetActive(false);
				return;
			}
			if (_otherComponents != null)
			{
				foreach (MonoBehaviour component in _otherComponents)
				{
					if (component != this) { component.enabled = false; }
				}
			}
			if (_collider2D != null) { _collider2D.enabled = false; }
			if (_renderer != null) { _renderer.enabled = false; }
			_reviving = true;
			_timeOfDeath = Time.time;
		}

		public virtual void Revive()
		{
			if (AutoRespawnDuration <= 0f)
			{
				gameObject.SetActive(true);
			}
			else
			{
				if (_otherComponents != null)
				{
					foreach (MonoBehaviour component in _otherComponents) { component.enabled = true; }
				}
				if (_collider2D != null) { _collider2D.enabled = true; }
				if (_renderer != null) { _renderer.enabled = true; }
			}
			if (OnRevive != null) { OnRevive(); }
		}
	}
}
