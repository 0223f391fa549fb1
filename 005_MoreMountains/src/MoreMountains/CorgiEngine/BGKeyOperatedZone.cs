using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Add this script to a collider to have a zone that features an action when a character with a key enters it.
	/// A key is an inventory item with a specific ID. 
	/// </summary>
	public class BGKeyOperatedZone : KeyOperatedZone
	{
		/// <summary>
		/// When true, the zone shows no prompt and does nothing until
		/// AncientInterfaceCrystalCollectorLevel is at least 1.
		/// </summary>
		public bool IsCrystalCollectorAbilityNeeded;
		public Sprite KeyIcon;
        /// <summary>
        /// When false, the keys are only checked and stay in the inventory.
        /// </summary>
        public bool ConsumeKeyOnUse = true;

        protected bool _wasStarted;
        protected StateComponent _stateComponent;
        /// <summary>
        /// On Start, we pose a few assertions and initialize things
        /// </summary>
        public override void Start()
		{
            base.Start();
            _stateComponent = GetComponent<StateComponent>();
            _wasStarted = true;			
		}
        /// <summary>
        /// When a character enters the zone's collider we trigger the TriggerEnter zone
        /// </summary>
        /// <param name="collider">Collider.</param>
        protected override void OnTriggerEnter2D(Collider2D collider)
        {
            Character character = collider.gameObject.GetComponentNoAlloc<Character>();
            CharacterButtonActivation characterButtonActivation = collider.gameObject.GetComponentNoAlloc<CharacterButtonActivation>();
            // if the collider is not over a character, or if that character is dead, we do nothing and exit
            if (!CheckConditions(character, characterButtonActivation, true))
            {
                return;
            }
            // This must be set before the base call, because HasKey reads _collidingObject when a
            // key is required.
            _collidingObject = collider;
            base.OnTriggerEnter2D(collider);
        }
        /// <summary>
        /// Shows the prompt.
        /// </summary>
        public override void ShowPrompt()
        {
			if (IsCrystalCollectorAbilityNeeded && GameManager.Instance.AncientInterfaceCrystalCollectorLevel < 1)
				return;

            if (HasKey())
            {
                base.ShowPrompt();
            }
            else
            {
                _isHiding = false;
                _collider = GetComponent<Collider2D>();
                // Without the key, this shows KeyIcon. The count appears only when more than one
                // key is needed: KeyCount 3 shows "3", and KeyCount 1 shows nothing.
                PersistentSingleton<HUDController>.Instance.ShowPrompt(_collider.bounds.center, PromptRelativePosition, KeyIcon, null, "", "", "", "", KeyCount > 1 ? KeyCount.ToString() : "");
            }
        }
        /// <summary>
        /// When the action of the zone gets triggered, we change the state of the switch
        /// </summary>
        public override void TriggerButtonAction()
        {
            // The use limit is checked before anything else, including whether a character is
            // present.
            if (!CheckNumberOfUses())
            { return; }
            // This is null until a character passes CheckConditions on entering.
            if (_collidingObject == null)
            {
                return;
            }

			if (IsCrystalCollectorAbilityNeeded && GameManager.Instance.AncientInterfaceCrystalCollectorLevel < 1)
				return;

			// if this zone requires a key to activate
			if (RequiresKey)
            {
                // if our character doesn't have an inventory, we do nothing and exit
                CharacterInventory characterInventory = _collidingObject.gameObject.GetComponentNoAlloc<CharacterInventory>();
                if (characterInventory == null)
                {
                    return;
                }

                // if the inventory doesn't contain at least one key with the right ID
                if (_keyList == null)
                {
                    _keyList = new System.Collections.Generic.List<int>();
                }

                _keyList.Clear();
                // InventoryContains returns a list that replaces the one just cleared.
                _keyList = characterInventory.MainInventory.InventoryContains(KeyID);
                if (_keyList.Count == 0)
                {
                    return;
                }

                // if the inventory doesn't contain enough keys with the right ID
                if (!HasKey())
                {
                    return;
                }

                // if the key has to be consumed on use, we use it
                if (ConsumeKeyOnUse)
                {
                    // Crystals are consumed through an event that carries KeyCount, not through
                    // the inventory. Other keys are used KeyCount times, so KeyCount 2 calls
                    // UseItem twice.
                    if (KeyID == "Crystal")
                    {
                        MMEventManager.TriggerEvent(new CorgiEngineGameEvent(GameMethods.ConsumeCrystal, KeyCount));
                    }
                    else
                    {
                        for (int i = 0; i < KeyCount; i++)
                        {
                            characterInventory.MainInventory.UseItem(KeyID);
                        }
                    }
                }

				if (FreezeCharacters)
				{
					BGLevelManager.Instance.FreezeAllCharacters();
				}

                // if we only want to trigger a key action once, we hide its prompt
                if (HidePromptAfterUse)
                {
                    _promptHiddenForever = true;
                    HidePrompt();
                }

				if (FreezeCharacters)
				{
					BGLevelManager.Instance.FreezeAllCharacters();
				}
            }
            else
            {
				if (FreezeCharacters)
				{
                    BGLevelManager.Instance.FreezeAllCharacters();
                }
            }

            // Input is turned off in both the BG input manager and the engine InputManager.
            if (DisableInputDetection)
            {
                PersistentSingleton<BGInputManager>.Instance.DisablePlayerInput();
                Singleton<InputManager>.Instance.InputDetectionActive = false;
            }

            // and we trigger its actual action
            TriggerKeyAction();
        }
		/// <summary>
		/// Returns true if the colliding character has the required key(s) to open this zone
		/// </summary>
		public virtual bool HasKey()
		{
            // A zone that needs no key always reports true.
            if (RequiresKey)
            {
                // if our character doesn't have an inventory, we do nothing and exit
                CharacterInventory characterInventory = _collidingObject.gameObject.GetComponentNoAlloc<CharacterInventory>();
                if (characterInventory == null)
                {
                    return false;
                }

                // if the inventory doesn't contain at least one key with the right ID
                if (_keyList == null)
                {
                    _keyList = new System.Collections.Generic.List<int>();
                }

                _keyList.Clear();
                _keyList = characterInventory.MainInventory.InventoryContains(KeyID);
                if (_keyList.Count == 0)
                {
                    // An empty match returns false even when KeyCount is 0.
                    return false;
                }

                // if the inventory doesn't contain enough keys with the right ID
                if (characterInventory.MainInventory.GetQuantity(KeyID) >= KeyCount)
                {
                    return true;
                }

                return false;
            }
            return true;
        }
	}
}
