/*
 * Inspector context-menu commands for testing in the editor. Most of them raise unlockable or
 * objective events through MMEventManager. Others call the GameManager and HUDController
 * singletons directly to run an ability unlock, HUD messages or a Fungus cutscene block. None of
 * them keeps state of its own.
 */
using Assets.SimpleLocalization;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class DEBUGUnlocks : MonoBehaviour
{
	/// <summary>
	/// Unlocks nine forest map IDs in order by raising one UnlockablesEvent per ID. Whatever
	/// listens for the event decides what Simple, true and 1 do.
	/// </summary>
	[ContextMenu("UnlockForestMap")]
	public void unlockForest()
	{
		MMEventManager.TriggerEvent(new UnlockablesEvent("ForestIslandMap1", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("ForestIslandMap2", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("ForestIslandMap3", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("ForestIslandMap4", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("ForestIslandMap5", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("ForestIslandMap6", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("ForestIslandMap7", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("ForestIslandMap8", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("ForestIslandMap9", UnlockableEventType.Simple, true, 1));
	}
	/// <summary>
	/// Same pattern as the forest command, for nine Desert IDs.
	/// </summary>
	[ContextMenu("UnlockDesertMap")]
	public void unlockDesert()
	{
		MMEventManager.TriggerEvent(new UnlockablesEvent("Desert1", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Desert2", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Desert3", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Desert4", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Desert5", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Desert6", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Desert7", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Desert8", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Desert9", UnlockableEventType.Simple, true, 1));
	}
	/// <summary>
	/// Same pattern for six Ice IDs.
	/// </summary>
	[ContextMenu("UnlockIceMap")]
	public void unlockIce()
	{
		MMEventManager.TriggerEvent(new UnlockablesEvent("Ice1", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Ice2", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Ice3", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Ice4", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Ice5", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Ice6", UnlockableEventType.Simple, true, 1));
	}
	/// <summary>
	/// Same pattern for the three Clockwork IDs, although the menu label reads Clocktower.
	/// </summary>
	[ContextMenu("UnlockClocktowertMap")]
	public void unlockClocktower()
	{
		MMEventManager.TriggerEvent(new UnlockablesEvent("Clockwork1", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Clockwork2", UnlockableEventType.Simple, true, 1));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Clockwork3", UnlockableEventType.Simple, true, 1));
	}

	/// <summary>
	/// Raises SetNewObjective for "StartFestival". Objective listeners look up and activate that
	/// objective.
	/// </summary>
	[ContextMenu("DEBUGSetObjective1")]
	public void GiveObjective1()
	{
		MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.SetNewObjective, "StartFestival", true));
	}
	
	/// <summary>
	/// Raises ObjectiveCompleted for the same "StartFestival" ID. Running GiveObjective1 first
	/// gives the listeners an active objective to complete.
	/// </summary>
	[ContextMenu("DEBUGCompleteObjective1")]
	public void CompleteObjective1()
	{
		MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.ObjectiveCompleted, "StartFestival", true));
	}
	
	[ContextMenu("DEBUGSetObjective2")]
	public void GiveObjective2()
	{
		MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.SetNewObjective, "AlarmTheGrandmaster", true));
	}

	
	
	/// <summary>
	/// Runs the real ability unlock through GameEvents first, then shows the HUD notification using
	/// the localized text for the key "GAMETEXT.EverSightUnlocked".
	/// </summary>
	[ContextMenu("DEBUGAbility")]
	public void ShowAbilityPopup()
	{
		PersistentSingleton<GameManager>.Instance.GameEvents.UnlockCrystalCollectorAbility();
		PersistentSingleton<HUDController>.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.AbilityNotification, LocalizationManager.Localize("GAMETEXT.EverSightUnlocked"), "");
	}
	
	[ContextMenu("DEBUGSetObjective3")]
	public void GiveObjective3()
	{
		MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.SetNewObjective, "ExampleObjective3", true));
	}
	
	/// <summary>
	/// Runs the Fungus block "TestCutscene" from the GameManager's flowchart, if both exist. The
	/// coroutine is started on this component, so disabling or destroying this object stops the
	/// cutscene.
	/// </summary>
	[ContextMenu("DEBUGShowCutsceneDialog")]
	public void ShowDialog()
	{
		if (PersistentSingleton<GameManager>.Instance.Flowchart != null)
		{
			Flowchart saveFlowchart = PersistentSingleton<GameManager>.Instance.Flowchart;
			// Unity's bool conversion is also false for a destroyed flowchart, which the null
			// check above does not catch.
			if (saveFlowchart)
			{
				Block saveBlock = saveFlowchart.FindBlock("TestCutscene");
				// FindBlock gives nothing back when no block has that name, and then nothing runs.
				if (saveBlock)
				{
					StartCoroutine(saveBlock.Execute());
				}
			}
		}
	}
	
	/// <summary>
	/// Shows a raw, unlocalized test string as a place message.
	/// </summary>
	[ContextMenu("DEBUGShowAreaMessage")]
	public void ShowMessage()
	{
		PersistentSingleton<HUDController>.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.PlaceMessage, "xyz testing popup message", "");
	}

	/// <summary>
	/// Shows a raw test string as a system message.
	/// </summary>
	[ContextMenu("DEBUGShowSystemMessage")]
	public void ShowSystemMessage()
	{
		PersistentSingleton<HUDController>.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.SystemMesage, "system message test", "");
	}

	[ContextMenu("DEBUGUnlockEverything")]
	public void UnlockEverything()
	{
		// Raises one Simple unlock event for each unlockable that UnlockablesManager knows, in
		// list order.
		foreach (var unlockable in UnlockablesManager.UnlockablesList)
		{
			MMEventManager.TriggerEvent(new UnlockablesEvent(unlockable.ID, UnlockableEventType.Simple, true, 1));
		}
	}
}
