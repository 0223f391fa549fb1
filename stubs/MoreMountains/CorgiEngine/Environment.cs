// Stand-in for Corgi Engine pickables and level pieces (game's modified kit): PickableItem (+ PickableItemEvent, Coin,
// Stimpack), Water, Jumper, SurfaceModifier and DialogueBox.
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine
{
	/// raised when a player picks an item
	public struct PickableItemEvent
	{
		public PickableItem PickedItem;

		public PickableItemEvent(PickableItem pickedItem)
		{
			PickedItem = pickedItem;
		}
	}

	/// an item the player picks by touching it
	public class PickableItem : MonoBehaviour
	{
		public GameObject Effect;
		public bool DisableObjectOnPick = true;

		protected Collider2D _collider;
		protected Character _character;

		protected virtual void Start()
		{
		}

		public virtual void OnTriggerEnter2D(Collider2D collider)
		{
			_collider = collider;
			PickItem();
		}

		public virtual void PickItem()
		{
			if (!CheckIfPickable()) { return; }
			if (Effect != null) { Instantiate(Effect, transform.position, transform.rotation); }
			MMEventManager.TriggerEvent(new PickableItemEvent(this));
			Pick();
			if (DisableObjectOnPick) { gameObject.SetActive(false); }
		}

		/// only a player character picks
		protected virtual bool CheckIfPickable()
		{
			_character = _collider != null ? _collider.GetComponent<Character>() : null;
			return _character != null && _character.CharacterType == Character.CharacterTypes.Player;
		}

		protected virtual void Pick()
		{
		}
	}

	public class Coin : PickableItem
	{
	}

	/// gives health to the player that picks it
	public class Stimpack : PickableItem
	{
		public int HealthToGive = 10;

		protected override void Pick()
		{
			Health characterHealth = _character != null ? _character.GetComponent<Health>() : null;
			if (characterHealth != null) { characterHealth.GetHealth(HealthToGive, gameObject); }
		}
	}

	/// water surface: leaving it upward gives an exit boost
	public class Water : MonoBehaviour
	{
		public float WaterExitForce = 8f;
		public GameObject WaterEntryEffect;
		public GameObject WaterExitEffect;

		protected virtual void OnTriggerEnter2D(Collider2D collider)
		{
			if (collider.GetComponent<CorgiController>() == null) { return; }
			if (WaterEntryEffect != null) { Instantiate(WaterEntryEffect, collider.transform.position, Quaternion.identity); }
		}

		protected virtual void OnTriggerExit2D(Collider2D collider)
		{
			CorgiController controller = collider.GetComponent<CorgiController>();
			if (controller == null) { return; }
			if (controller.Speed.y > 0) { controller.SetVerticalForce(WaterExitForce); }
			if (WaterExitEffect != null) { Instantiate(WaterExitEffect, collider.transform.position, Quaternion.identity); }
		}
	}

	/// a jump pad: controllers touching it are thrown up to JumpPlatformBoost high
	public class Jumper : MonoBehaviour
	{
		public float JumpPlatformBoost = 40f;

		protected virtual void OnTriggerEnter2D(Collider2D collider)
		{
			CorgiController controller = collider.GetComponent<CorgiController>();
			if (controller == null) { return; }
			controller.SetVerticalForce(Mathf.Sqrt(2f * JumpPlatformBoost * Mathf.Abs(controller.Parameters.Gravity)));
		}
	}

	/// a surface with its own friction, switched on and off by the game
	public class SurfaceModifier : MonoBehaviour
	{
		public float Friction = 0f;

		protected bool _active = true;

		public virtual bool IsActive()
		{
			return _active;
		}

		public virtual void MakeActive(bool active)
		{
			_active = active;
		}
	}

	/// a speech bubble: text, colours, arrow, prompt, and a fade of its canvas group
	public class DialogueBox : MonoBehaviour
	{
		public Image TextPanel;
		public Image TextPanelArrowDown;
		public Text DialogueText;
		public GameObject Prompt;

		protected CanvasGroup _canvasGroup;

		protected virtual void Awake()
		{
			_canvasGroup = GetComponent<CanvasGroup>();
		}

		public virtual void ChangeText(string newText)
		{
			if (DialogueText != null) { DialogueText.text = newText; }
		}

		public virtual void ButtonActive(bool state)
		{
			if (Prompt != null) { Prompt.SetActive(state); }
		}

		public virtual void ChangeColor(Color backgroundColor, Color textColor)
		{
			if (TextPanel != null) { TextPanel.color = backgroundColor; }
			if (TextPanelArrowDown != null) { TextPanelArrowDown.color = backgroundColor; }
			if (DialogueText != null) { DialogueText.color = textColor; }
		}

		public virtual void HideArrow()
		{
			if (TextPanelArrowDown != null) { TextPanelArrowDown.enabled = false; }
		}

		public virtual void FadeIn(float duration)
		{
			if (_canvasGroup != null) { StartCoroutine(Fade(_canvasGroup, duration, 1f)); }
		}

		public virtual void FadeOut(float duration)
		{
			if (_canvasGroup != null) { StartCoroutine(Fade(_canvasGroup, duration, 0f)); }
		}

		protected virtual IEnumerator Fade(CanvasGroup target, float duration, float targetAlpha)
		{
			float startAlpha = target.alpha;
			float elapsed = 0f;
			while (elapsed < duration)
			{
				elapsed += Time.deltaTime;
				target.alpha = Mathf.Lerp(startAlpha, targetAlpha, elapsed / duration);
				yield return null;
			}
			target.alpha = targetAlpha;
		}
	}
}
