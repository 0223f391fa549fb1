using System;
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// MonoBehaviour class that handles unlockable events in the game.
/// Listens for various game events and triggers unlockable logic accordingly using the UnlockablesManager.
/// </summary>
public class UnlockablesRules : MonoBehaviour, MMEventListener<MMInventoryEvent>, MMEventListener<UnlockablesEvent>, 
	MMEventListener<BanishedShadowEvent>, MMEventListener<KilledCreatureEvent>
{
	/// <summary>
	/// Called when the component is enabled. Registers this component to listen for all relevant unlockable events.
	/// </summary>
	private void OnEnable()
	{
		// Listen to inventory events for item collection
		this.MMEventStartListening<MMInventoryEvent>();
		// Listen to unlockable-specific events for progress tracking
		this.MMEventStartListening<UnlockablesEvent>();
		// Listen to shadow banishment events for shadow-related unlockables
		this.MMEventStartListening<BanishedShadowEvent>();
		// Listen to creature kill events for creature-related unlockables
		this.MMEventStartListening<KilledCreatureEvent>();
	}

	/// <summary>
	/// Called when the component is disabled. Unregisters this component from listening to unlockable events.
	/// </summary>
	private void OnDisable()
	{
		// Stop listening to inventory events
		this.MMEventStopListening<MMInventoryEvent>();
		// Stop listening to unlockable-specific events
		this.MMEventStopListening<UnlockablesEvent>();
		// Stop listening to shadow banishment events
		this.MMEventStopListening<BanishedShadowEvent>();
		// Stop listening to creature kill events
		this.MMEventStopListening<KilledCreatureEvent>();
	}

	/// <summary>
	/// Handles inventory events from the inventory system.
	/// When an item is picked up, checks if it unlocks any content.
	/// </summary>
	/// <param name="inventoryEvent">The inventory event that was triggered</param>
	public void OnMMEvent(MMInventoryEvent inventoryEvent)
	{
		// Check if this is an item pickup event
		if (inventoryEvent.InventoryEventType == MMInventoryEventType.Pick)
		{
			// Unlock unlockables that are linked to this specific item
			UnlockablesManager.UnlockFromLinkedID(inventoryEvent.EventItem.ItemID);
		}
	}

	/// <summary>
	/// Handles custom unlockable events.
	/// Processes both instant unlockables and progress-based unlockables.
	/// </summary>
	/// <param name="unlockableEvent">The unlockable event containing information about what to unlock</param>
	public void OnMMEvent(UnlockablesEvent unlockableEvent)
	{
		// Handle instant unlock events
		if ((unlockableEvent.Type == UnlockableEventType.Simple || unlockableEvent.Type == UnlockableEventType.Unlocked) && unlockableEvent.Unlock)
		{
			// Also receives the Unlocked event raised by Unlockable.Unlock itself. For an already
			// unlocked entry this ends at that method's guard. A Multiple entry still gets
			// AddProgress(1), which is clamped at its target.
			UnlockablesManager.UnlockUnlockable(unlockableEvent.UnlockableID);
		}

		// Handle progress-based unlock events
		if (unlockableEvent.Type == UnlockableEventType.Progress && unlockableEvent.Unlock)
		{
			// Progress events with Unlock false are ignored. Progress defaults to 1 when the
			// constructor argument is left out.
			UnlockablesManager.AddProgress(unlockableEvent.UnlockableID, unlockableEvent.Progress);
		}
	}

	/// <summary>
	/// Handles shadow banishment events.
	/// Unlocks content related to shadows that have been defeated by the player.
	/// </summary>
	/// <param name="banishedShadowEvent">The banished shadow event containing shadow information</param>
	public void OnMMEvent(BanishedShadowEvent banishedShadowEvent)
	{
		// Uses the same link map as kills, so a creature ID linked to an unlockable unlocks on
		// either a banish or a kill.
		UnlockablesManager.UnlockFromLinkedID(banishedShadowEvent.InfectedCreatureID);
	}

	/// <summary>
	/// Handles creature kill events.
	/// Unlocks content related to creatures that have been killed by the player.
	/// </summary>
	/// <param name="killedCreature">The killed creature event containing creature information</param>
	public void OnMMEvent(KilledCreatureEvent killedCreature)
	{
		UnlockablesManager.UnlockFromLinkedID(killedCreature.CreatureID);
	}
}
