/*
 * Switches a stone marker between an off sprite and an on sprite by cross-fading their alphas over
 * 0.5 s. It also fades an optional light and plays a sound. Start makes the on sprite transparent
 * and the off sprite opaque. With UseTriggerForActivation, the player entering or leaving the
 * trigger calls Activate or Inactivate. Other code can also call these two methods directly.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// An instance of this class is supposed to control our Stone Marker instances.
	/// </summary>
	public class StoneMarker : MonoBehaviour
	{
		// Objects
		public LightColorAnimation Light;
		/// <summary>
		/// When false, trigger contacts are ignored and Activate or Inactivate must be called by
		/// other code.
		/// </summary>
		public bool UseTriggerForActivation = true;

		// Sprites
		[Header("Sprites")]
		public SpriteRenderer SpriteRendererOff;
		public SpriteRenderer SpriteRendererOn;

		// Sounds
		[Header("Sounds")]
		public string RuneLightUpSfxName;
		public string RuneLightOffSfxName;

		protected float _fadeTime = 0.5f;
		/// <summary>
		/// The running fades are stored so that both can be stopped before new ones start. A quick
		/// enter and exit then never leaves two fades working on the same renderer.
		/// </summary>
		private Coroutine _showCoroutine;
		private Coroutine _hideCoroutine;

		protected void Start()
		{
			// The sprites are set up only when both renderers are assigned, and only alpha changes
			// while the colour channels stay as they are.
			if (SpriteRendererOn && SpriteRendererOff)
			{
				var color = SpriteRendererOn.color;
				color.a = 0;
				SpriteRendererOn.color = color;

				color = SpriteRendererOff.color;
				color.a = 1;
				SpriteRendererOff.color = color;
			}
		}


		private void OnTriggerEnter2D(Collider2D collider)
		{
			if (UseTriggerForActivation && collider.CompareTag("Player"))
			{
				Activate();
			}
		}

		private void OnTriggerExit2D(Collider2D collider)
		{
			if (UseTriggerForActivation && collider.CompareTag("Player"))
			{
				Inactivate();
			}
		}

		// Activate the specific Stone on the level
		public virtual void Activate()
		{
			if (SpriteRendererOff && SpriteRendererOn)
			{
				if (_hideCoroutine != null)
					StopCoroutine(_hideCoroutine);
				if (_showCoroutine != null)
					StopCoroutine(_showCoroutine);

				// Coroutines cannot start on an inactive GameObject, so in that case the sprites
				// stay as they are while the light and sound still run.
				if (gameObject.activeInHierarchy)
				{
					_hideCoroutine = StartCoroutine(MMFade.FadeSprite(SpriteRendererOff, _fadeTime, new Color(1f, 1f, 1f, 0)));
					_showCoroutine = StartCoroutine(MMFade.FadeSprite(SpriteRendererOn, _fadeTime, new Color(1f, 1f, 1f, 1f)));
				}
			}

			if (Light)
			{
				Light.FadeIn(_fadeTime);
			}

			// The sound is skipped when no SoundManager instance exists.
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.PlaySound(RuneLightUpSfxName, this.gameObject);
			}
		}

		// Inactivate the specific Stone on the level
		public void Inactivate()
		{
			if (SpriteRendererOff && SpriteRendererOn)
			{
				if (_hideCoroutine != null)
					StopCoroutine(_hideCoroutine);
				if (_showCoroutine != null)
					StopCoroutine(_showCoroutine);

				if (gameObject.activeInHierarchy)
				{
					// Here _hideCoroutine fades the on sprite and _showCoroutine the off sprite,
					// the reverse of their roles in Activate.
					_hideCoroutine = StartCoroutine(MMFade.FadeSprite(SpriteRendererOn, _fadeTime, new Color(1f, 1f, 1f, 0)));
					_showCoroutine = StartCoroutine(MMFade.FadeSprite(SpriteRendererOff, _fadeTime, new Color(1f, 1f, 1f, 1f)));
				}
			}

			if (Light)
			{
				Light.FadeOut(_fadeTime);
			}

			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.PlaySound(RuneLightOffSfxName, this.gameObject);
			}
		}

	}
}
