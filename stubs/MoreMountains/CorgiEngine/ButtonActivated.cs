// Stand-in for Corgi Engine ButtonActivated and KeyOperatedZone (game's modified kit): zones a character activates with
// the interact button (or automatically on entering), with use limits, a prompt on the game's HUD, and keys taken from
// the character's inventory.
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
	public class ButtonActivated : MonoBehaviour
	{
		public bool RequiresPlayerCharacter = true;
		public bool RequiresButtonActivationAbility = true;
		public bool AutoActivation = false;
		public bool UnimitedActivations = true;
		public int MaxNumberOfActivations = 0;
		public float DelayBetweenUses = 0f;

		public bool FreezeCharacters = false;
		public bool DisableInputDetection = false;
		public bool UnFreezeCharactersOnEnd = false;
		public bool EnableInputDetectionOnEnd = false;
		/// Wwise event played on activation, and a particle effect played at the zone
		public string ActivationSfxName = "";
		public GameObject Effect;
		public Vector3 EffectOffset = Vector3.zero;

		public bool ShowPromptWhenColliding = true;
		public bool HidePromptAfterUse = false;
		public Vector2 PromptRelativePosition = Vector2.zero;
		public Sprite PromptIcon;
		/// whether the zone shows its text (game addition; set by the game's Fungus and tutorial code)
		public bool ShowText = false;
		public UnityEvent OnActivation;

		protected Collider2D _collider;
		protected SpriteRenderer _spriteRenderer;
		protected Character _character;
		protected CharacterButtonActivation _characterButtonActivation;
		protected int _numberOfActivationsLeft;
		protected float _lastActivationTimestamp = -float.MaxValue;
		protected bool _promptHiddenForever = false;
		protected bool _isHiding = true;

		public virtual void Start()
		{
			Initialization();
		}

		public virtual void Initialization()
		{
			_collider = GetComponent<Collider2D>();
			_spriteRenderer = GetComponent<SpriteRenderer>();
			_numberOfActivationsLeft = MaxNumberOfActivations;
		}

		public virtual void TriggerButtonAction()
		{
			if (!CheckNumberOfUses()) { return; }
			ZoneActivated();
		}

		/// counts the use, raises OnActivation and hides the prompt if asked
		protected virtual void ZoneActivated()
		{
			if (OnActivation != null) { OnActivation.Invoke(); }
			_lastActivationTimestamp = Time.time;
			if (HidePromptAfterUse)
			{
				_promptHiddenForever = true;
				HidePrompt();
			}
			_numberOfActivationsLeft--;
		}

		public virtual void ResetLastActivationTimestamp()
		{
			_lastActivationTimestamp = -float.MaxValue;
		}

		public virtual bool CheckNumberOfUses()
		{
			if (Time.time - _lastActivationTimestamp < DelayBetweenUses) { return false; }
			if (UnimitedActivations) { return true; }
			return _numberOfActivationsLeft > 0;
		}

		public virtual bool CanShowPrompt()
		{
			return ShowPromptWhenColliding && !_promptHiddenForever && CheckNumberOfUses();
		}

		public virtual void ShowPrompt()
		{
			_isHiding = false;
			if (_collider == null) { _collider = GetComponent<Collider2D>(); }
			if (_collider == null || PersistentSingleton<HUDController>.Instance == null) { return; }
			PersistentSingleton<HUDController>.Instance.ShowPrompt(_collider.bounds.center, PromptRelativePosition, PromptIcon);
		}

		public virtual void HidePrompt()
		{
			_isHiding = true;
			if (PersistentSingleton<HUDController>.Instance != null) { PersistentSingleton<HUDController>.Instance.HidePrompt(); }
		}

		protected virtual void OnTriggerEnter2D(Collider2D collider)
		{
			Character character = collider.GetComponent<Character>();
			CharacterButtonActivation characterButtonActivation = collider.GetComponent<CharacterButtonActivation>();
			if (!CheckConditions(character, characterButtonActivation, true)) { return; }
			_character = character;
			_characterButtonActivation = characterButtonActivation;
			if (_characterButtonActivation != null)
			{
				_characterButtonActivation.InButtonActivatedZone = true;
				_characterButtonActivation.ButtonActivatedZone = this;
			}
			if (AutoActivation) { TriggerButtonAction(); }
			if (CanShowPrompt()) { ShowPrompt(); }
		}

		protected virtual void OnTriggerExit2D(Collider2D collider)
		{
			Character character = collider.GetComponent<Character>();
			CharacterButtonActivation characterButtonActivation = collider.GetComponent<CharacterButtonActivation>();
			if (!CheckConditions(character, characterButtonActivation, false)) { return; }
			if (characterButtonActivation != null)
			{
				characterButtonActivation.InButtonActivatedZone = false;
				characterButtonActivation.ButtonActivatedZone = null;
			}
			if (!_isHiding) { HidePrompt(); }
		}

		/// whether the character entering or leaving may use this zone
		protected virtual bool CheckConditions(Character character, CharacterButtonActivation characterButtonActivation, bool onEnter)
		{
			if (character != null && character.ConditionState != null
				&& character.ConditionState.CurrentState == CharacterStates.CharacterConditions.Dead) { return false; }
			if (RequiresPlayerCharacter && (character == null || character.CharacterType != Character.CharacterTypes.Player)) { return false; }
			if (RequiresButtonActivationAbility && characterButtonActivation == null) { return false; }
			return true;
		}
	}

	/// a zone that needs a key (an inventory item) to be activated
	public class KeyOperatedZone : ButtonActivated
	{
		public bool RequiresKey = true;
		public string KeyID;
		/// how many keys are needed (game addition)
		public int KeyCount = 1;
		public UnityEvent KeyAction;

		protected Collider2D _collidingObject;
		protected List<int> _keyList = new List<int>();

		protected override void OnTriggerEnter2D(Collider2D collider)
		{
			_collidingObject = collider;
			base.OnTriggerEnter2D(collider);
		}

		public override void TriggerButtonAction()
		{
			if (!CheckNumberOfUses() || _collidingObject == null) { return; }
			if (RequiresKey)
			{
				CharacterInventory characterInventory = _collidingObject.gameObject.GetComponent<CharacterInventory>();
				if (characterInventory == null || characterInventory.MainInventory == null) { return; }
				_keyList = characterInventory.MainInventory.InventoryContains(KeyID);
				if (_keyList.Count == 0) { return; }
				characterInventory.MainInventory.UseItem(KeyID);
			}
			TriggerKeyAction();
			ZoneActivated();
		}

		protected virtual void TriggerKeyAction()
		{
			if (KeyAction != null) { KeyAction.Invoke(); }
		}
	}
}
