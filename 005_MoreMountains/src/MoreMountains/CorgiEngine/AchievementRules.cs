/*
 * Turns gameplay events into achievement progress and unlocks. Jumps by player characters add
 * progress to one achievement. Level end and player death each unlock one. Picked-up coins add
 * progress and picked-up stimpacks unlock one. Movement-state and condition-change events are
 * subscribed to, but their handlers do nothing.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// An extended version of the AchievementRules class, 
	/// so we can implement custommish game-specific achievements.
	/// </summary> 
	public class AchievementRules :
		MMAchievementRules,
		MMEventListener<MMGameEvent>, 
		MMEventListener<MMCharacterEvent>,
		MMEventListener<CorgiEngineEvent>,
		MMEventListener<MMStateChangeEvent<CharacterStates.MovementStates>>,
		MMEventListener<MMStateChangeEvent<CharacterStates.CharacterConditions>>,
		MMEventListener<PickableItemEvent>
	{
		/// <summary>
		/// Passes game events straight to the base rules, with no handling added here.
		/// </summary>
		public override void OnMMEvent(MMGameEvent gameEvent)
		{
			base.OnMMEvent (gameEvent);
		}

		/// <summary>
		/// When we catch a character event, we check for jumps to increment our JumpAround achievement 
		/// </summary>
		/// <param name="characterEvent"></param>
		public virtual void OnMMEvent(MMCharacterEvent characterEvent)
		{
			// Only player characters count, so AI jumps add no progress.
			if (characterEvent.TargetCharacter.CharacterType == Character.CharacterTypes.Player)
			{
				switch (characterEvent.EventType)
				{
					case MMCharacterEventTypes.Jump:
						MMAchievementManager.AddProgress("JumpAround", 1);
						break;
				}
			}
		}

		public virtual void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
		{
			switch(corgiEngineEvent.EventType)
			{
				case CorgiEngineEventTypes.LevelEnd:
					MMAchievementManager.UnlockAchievement("PrincessInAnotherCastle");
					break;
				case CorgiEngineEventTypes.PlayerDeath:
					MMAchievementManager.UnlockAchievement("DeathIsOnlyTheBeginning");
					break;
			}
		}

		/// <summary>
		/// The two checks are independent, so an item that has both a Coin and a Stimpack component
		/// triggers both.
		/// </summary>
		public virtual void OnMMEvent(PickableItemEvent pickableItemEvent)
		{
			if (pickableItemEvent.PickedItem != null)
			{
				if (pickableItemEvent.PickedItem.GetComponent<Coin>() != null)
				{
					MMAchievementManager.AddProgress("MoneyMoneyMoney", 1);
				}
				if (pickableItemEvent.PickedItem.GetComponent<Stimpack>() != null)
				{
					MMAchievementManager.UnlockAchievement("Medic");
				}
			}
		}

		public virtual void OnMMEvent(MMStateChangeEvent<CharacterStates.MovementStates> movementEvent)
		{
		}

		public virtual void OnMMEvent(MMStateChangeEvent<CharacterStates.CharacterConditions> conditionEvent)
		{
		}

		/// <summary>
		/// On enable, starts listening for events
		/// </summary>
		protected override void OnEnable()
		{
			// The base class is enabled first. Game events are not subscribed in this method; only
			// the five event types below are.
			base.OnEnable ();
			this.MMEventStartListening<MMCharacterEvent>();
			this.MMEventStartListening<CorgiEngineEvent>();
			this.MMEventStartListening<MMStateChangeEvent<CharacterStates.MovementStates>>();
			this.MMEventStartListening<MMStateChangeEvent<CharacterStates.CharacterConditions>>();
			this.MMEventStartListening<PickableItemEvent>();
		}

		/// <summary>
		/// On disable, stops listening for events
		/// </summary>
		protected override void OnDisable()
		{
			// Each StopListening matches a StartListening in OnEnable, so a disabled object
			// receives none of these events.
			base.OnDisable ();
			this.MMEventStopListening<MMCharacterEvent>();
			this.MMEventStopListening<CorgiEngineEvent>();
			this.MMEventStopListening<MMStateChangeEvent<CharacterStates.MovementStates>>();
			this.MMEventStopListening<MMStateChangeEvent<CharacterStates.CharacterConditions>>();
			this.MMEventStopListening<PickableItemEvent>();
		}
	}
}
