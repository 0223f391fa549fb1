/*
 * Shows and hides a world-positioned prompt made of an optional icon with background, up to two
 * animated button glyphs, a text line and a counter. Awake caches the child components and makes
 * the prompt fully transparent. Show sets up each part from its arguments, hiding any part whose
 * argument is empty, then fades the CanvasGroup in, and Hide fades it out. Each fade stops the
 * other's running coroutine first, so the two never drive the alpha at the same time.
 */
using System;
using Fungus;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace MoreMountains.CorgiEngine
{
    public class PromptObject : MonoBehaviour
    {

		/// <summary>
		/// All six child GameObjects and CanvasGroup must be assigned, since Awake dereferences
		/// each of them.
		/// </summary>
		public GameObject Icon;
		public GameObject Background;
		public GameObject Button1;
		public GameObject Button2;
		public GameObject PromptText;
		public GameObject IconCounterText;
		public CanvasGroup CanvasGroup;

		protected UnityEngine.UI.Image _iconImage;
		protected ImageCanvasAnimator _iconImageCanvasAnimator;
		protected ImageCanvasAnimator _button1ImageCanvasAnimator;
		protected ImageCanvasAnimator _button2ImageCanvasAnimator;
		protected UnityEngine.UI.Text _promptText;
		protected UnityEngine.UI.Text _iconCounterText;
		
		/// <summary>
		/// Showing fades in faster than hiding fades out: 0.2 s versus 0.5 s.
		/// </summary>
		protected const float _fadeInTime = 0.2f;
		protected const float _fadeOutTime = 0.5f;
		
		/// <summary>
		/// Handles of the running fades, kept so Show can stop a pending fade-out and Hide can stop
		/// a pending fade-in.
		/// </summary>
		Coroutine _showCoroutine;
		Coroutine _hideCoroutine;
	

		protected void Awake()
		{
			GetReferences();
			// Starting at alpha 0 keeps the prompt invisible until the first Show fades it in.
			CanvasGroup.alpha = 0f;
		}
		
		protected void GetReferences()
		{
			// GetComponent yields null when a child lacks the component; Show tests each cached
			// reference before use, so a missing Image, Text or animator is skipped instead of
			// failing.
			_iconImage = Icon.GetComponent<UnityEngine.UI.Image>();
			_iconImageCanvasAnimator = Icon.GetComponent<ImageCanvasAnimator>();
			_button1ImageCanvasAnimator = Button1.GetComponent<ImageCanvasAnimator>();
			_button2ImageCanvasAnimator = Button2.GetComponent<ImageCanvasAnimator>();
			_promptText = PromptText.GetComponent<UnityEngine.UI.Text>();
			_iconCounterText = IconCounterText.GetComponent<UnityEngine.UI.Text>();
		}
		
		public void Show(Vector2 position, Vector2 offset, Sprite icon, RuntimeAnimatorController iconAnimatorController = null, string iconAnimatorParameter = "", string button1AnimatorParameter = "", string button2AnimatorParameter = "", string promptText = "", string iconCounterText = "")
		{
			// Button glyphs use the controller animator while a controller is connected and the
			// keyboard animator otherwise. This is checked once per Show call, so a device change
			// while the prompt is visible shows up only on the next Show.
			if (PersistentSingleton<BGInputManager>.Instance.IsControllerConnected())
			{
				if (_button1ImageCanvasAnimator) { _button1ImageCanvasAnimator.Controller = PersistentSingleton<HUDController>.Instance.ControllerAnimator; }
				if (_button2ImageCanvasAnimator) { _button2ImageCanvasAnimator.Controller = PersistentSingleton<HUDController>.Instance.ControllerAnimator; }
			}
			else
			{
				if (_button1ImageCanvasAnimator) { _button1ImageCanvasAnimator.Controller = PersistentSingleton<HUDController>.Instance.KeyboardAnimator; }
				if (_button2ImageCanvasAnimator) { _button2ImageCanvasAnimator.Controller = PersistentSingleton<HUDController>.Instance.KeyboardAnimator; }
			}
			
			transform.position = position + offset;
			// The icon and its background are shown together when either a sprite or an animator
			// controller is given; both are hidden only when both are null.
			if (icon == null && iconAnimatorController == null)
			{
				Background.SetActive(false);
				Icon.SetActive(false);
			}
			else
			{
				Icon.SetActive(true);
				Background.SetActive(true);	
			}
			
			if (_iconImage) { _iconImage.sprite = icon; }
			
			if (_iconImageCanvasAnimator)
			{
				_iconImageCanvasAnimator.Controller = iconAnimatorController;
				_iconImageCanvasAnimator.AnimatorParameter = iconAnimatorParameter;
				_iconImageCanvasAnimator.SetAnimatorParameter(false);
			}

			// Each optional part is toggled by comparing with the empty string, so only "" hides
			// it; a null string counts as present.
			if (button1AnimatorParameter == "") { Button1.SetActive(false); }
			else { Button1.SetActive(true); }
			
			if (_button1ImageCanvasAnimator)
			{
				_button1ImageCanvasAnimator.AnimatorParameter = button1AnimatorParameter;
				_button1ImageCanvasAnimator.SetAnimatorParameter(false);
			}
			
			if (button2AnimatorParameter == "") { Button2.SetActive(false); }
			else { Button2.SetActive(true); }
			
			if (_button2ImageCanvasAnimator)
			{
				_button2ImageCanvasAnimator.AnimatorParameter = button2AnimatorParameter;
				_button2ImageCanvasAnimator.SetAnimatorParameter(false);
			}
			
			if (promptText == "")
			{
				PromptText.SetActive(false);
				// The text's parent object is toggled too, so whatever holds the text appears and
				// disappears with it.
				PromptText.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				PromptText.SetActive(true);
				PromptText.transform.parent.gameObject.SetActive(true);
			}
			if (_promptText) { _promptText.text = promptText; }
			
			if (iconCounterText == "") { IconCounterText.SetActive(false); }
			else { IconCounterText.SetActive(true); }
			if (_iconCounterText) { _iconCounterText.text = iconCounterText; }
			
			// Stopping the fade-out first keeps it from pulling the alpha back toward 0 while the
			// fade-in raises it toward 1.
			if (_hideCoroutine != null) { StopCoroutine(_hideCoroutine); }
			_showCoroutine = StartCoroutine(MMFade.FadeCanvasGroup(CanvasGroup, _fadeInTime, 1));
		}
		
		public void Hide()
		{
			// A fade-in still running is stopped so the fade-out alone drives the alpha to 0.
			if (_showCoroutine != null) { StopCoroutine(_showCoroutine); }
			_hideCoroutine = StartCoroutine(MMFade.FadeCanvasGroup(CanvasGroup, _fadeOutTime, 0));
		}
    }
}
