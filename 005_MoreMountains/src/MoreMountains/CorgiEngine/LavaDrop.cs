/*
 * Drives a pooled lava drop. Each enable re-arms its collider, sprite, projectile movement and
 * "Start" animation. DropCollision stops the drop, plays the "Drop" animation and the destroy
 * sound, and DestroyDrop deactivates the object so that the next activation starts the drop again.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class LavaDrop : MonoBehaviour
	{
		protected Animator _animator;
		protected SpriteRenderer _spriteRenderer;
		protected Collider2D _collider;
		protected Vector3 _startPosition;
		protected BGPathedProjectile _projectile;
		protected bool _wasStarted;
		public string DestroySfxName;

		private void Start()
		{
			_animator = GetComponent<Animator>();
			_spriteRenderer = GetComponent<SpriteRenderer>();
			_collider = GetComponent<Collider2D>();
			_projectile = GetComponent<BGPathedProjectile>();
			_animator.enabled = true;
			// OnEnable runs before Start on the first activation, so InitDrop skips that first
			// call until the components are cached.
			_wasStarted = true;
		}

		private void OnEnable()
		{
			InitDrop();
		}

		public void DropCollision()
		{
			// Turning off the projectile and the collider stops the drop moving and stops it
			// hitting anything while the "Drop" animation plays.
			_projectile.enabled = false;
			_collider.enabled = false;
			_animator.Play("Drop");
			SoundManager.Instance.PlaySound(DestroySfxName, gameObject);
		}

		public void DestroyDrop()
		{
			// Deactivates the drop instead of destroying it, so the object can be enabled again
			// and reset by InitDrop.
			gameObject.SetActive(false);
		}

		protected void InitDrop()
		{
			if (_wasStarted)
			{
				_collider.enabled = true;
				_spriteRenderer.enabled = true;
				_animator.StopPlayback();
				_animator.Play("Start");
				_projectile.enabled = true;
			}
		}
	}
}
