/*
 * Plays an Animator on a UI Image by adding a hidden SpriteRenderer for the animator to write
 * sprites into, then copying that sprite into the Image every frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine
{
	public class ImageCanvasAnimator : MonoBehaviour
	{
		public RuntimeAnimatorController Controller;
		public string AnimatorParameter;
		public bool UseUnscaledTime = false;
		
		private Image _imageCanvas;
		private SpriteRenderer _fakeRenderer;
		private Animator _animator = null;

		private void Awake()
		{
			_imageCanvas = GetComponent<Image>();
			// The SpriteRenderer is disabled so it is never drawn; it only holds the current
			// animated sprite.
			_fakeRenderer = gameObject.AddComponent<SpriteRenderer>();
			_fakeRenderer.enabled = false;
			_animator = GetComponent<Animator>();
			if (_animator == null)
			{
				_animator = gameObject.AddComponent<Animator>();
			}
			_animator.runtimeAnimatorController = Controller;
			
			SetAnimatorParameter(UseUnscaledTime);
		}

		private void OnEnable()
		{
			// Passing false does not switch back to scaled time; an update mode set in Awake stays
			// as it was.
			SetAnimatorParameter(false);
		}

		private void Update()
		{
			SetImage();
		}

		private void SetImage()
		{
			// A frame is copied only when a sprite is present, so the Image keeps its last sprite
			// until the animator supplies one.
			if (_animator.runtimeAnimatorController && _fakeRenderer.sprite)
			{
				_imageCanvas.sprite = _fakeRenderer.sprite;
			}
		}

		public void SetAnimatorParameter(bool useUnscaledTime = false) 
		{
			if (_animator != null)
			{
				_animator.runtimeAnimatorController = Controller;
				// Parameters are reset before the configured bool is set to true, so each call
				// restarts from the same parameter state.
				Helpers.ResetParameters(_animator);
				
				if (useUnscaledTime)
				{
					_animator.updateMode = AnimatorUpdateMode.UnscaledTime;
				}

				if (_animator && AnimatorParameter != "")
				{
					_animator.SetBool(AnimatorParameter, true);
				}

				SetImage();
			}
		}
	}
}
