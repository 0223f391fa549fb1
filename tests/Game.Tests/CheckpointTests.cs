using System.Linq;
using Assets.SimpleLocalization;
using MoreMountains.CorgiEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 7: reaching a checkpoint saves the profile (checkpoint, player, level objects, unlockables); continuing
/// that profile in a later run restores them and starts at that checkpoint.
/// </summary>
public class CheckpointTests : LevelTestBase
{
	private static void ReachBridge()
	{
		GameObject.Find("CP_Bridge").GetComponent<InteractableItem>().TriggerButtonAction();
	}

	/// In a later run: the profile (slot 0) is picked again and continued.
	private void ContinueProfile()
	{
		Restart();
		m_Game.RefreshSavedCheckpointInfo();
		PlayLevel(m_Game.ContinueGame);
	}

	[Fact]
	public void ReachingACheckpointSavesAndContinueRestoresThere()
	{
		PlayLevel(() => m_Game.NewGame());
		m_Game.GameEvents.UnlockDashAbility();
		GameObject.Find("Door").GetComponent<StateComponent>().SetStateActivated();
		UnlockablesManager.UnlockUnlockable(Bestiary);
		Level.IsFuture = true;
		ReachBridge();
		UnityHost.RunFrames(60);
		Assert.Empty(UnityHost.Exceptions);

		Assert.Equal("CP_Bridge-guid", m_Game.CheckpointGUID);
		Assert.Equal("CP_Bridge", m_Game.SavedCheckpointName);
		Assert.Equal(LocalizationManager.Localize("GAMETEXT.SavedGame"), GameObject.Find("SystemMessageText").GetComponent<TextMeshProUGUI>().text);

		ContinueProfile();

		Assert.Equal("CP_Bridge", LevelManager.Instance.CurrentCheckPoint.name);
		Assert.Equal(40f, Player.transform.position.x);
		Assert.True(m_Game.DashEnabled && Player.GetComponent<BGCharacterDash>().AbilityPermitted);
		Assert.Equal(StateComponent.States.Activated, GameObject.Find("Door").GetComponent<StateComponent>().State);
		Assert.True(UnlockablesManager.CheckUnlocked(Bestiary));
		Assert.True(Level.IsFuture);
	}

	/// <summary>The save taken at a death holds what the respawn gives back: the checkpoint's time and full lives.</summary>
	[Fact]
	public void DeathThenContinue_StartsWithTheRespawnsHealthAndTime()
	{
		PlayLevel(() => m_Game.NewGame());
		Level.IsFuture = true;
		LevelManager.Instance.KillPlayer(Player);
		Assert.True(UnityHost.RunUntil(() => m_Events.Contains(CorgiEngineEventTypes.Respawn), 300));
		Assert.Equal(3, Player.GetComponent<BGHealth>().CurrentHealth);
		Assert.False(Level.IsFuture);
		Assert.Empty(UnityHost.Exceptions);

		ContinueProfile();

		Assert.Equal(3, GameObject.Find("Lives").GetComponentsInChildren<Image>().Count(life => life.enabled));
		Assert.False(Level.IsFuture);
		Assert.False(((BGCheckPoint)LevelManager.Instance.CurrentCheckPoint).IsActivatedInFuture);
	}

	[Fact]
	public void SavedCheckpointMissingFromTheLevelStartsAtItsFirstCheckpoint()
	{
		PlayLevel(() => m_Game.NewGame());
		m_Game.GameEvents.UnlockDashAbility();
		ReachBridge();
		m_Area2HasBridge = false;
		ContinueProfile();

		Assert.Equal("CP_Start", LevelManager.Instance.CurrentCheckPoint.name);
		Assert.Equal(0f, Player.transform.position.x);
		Assert.True(m_Game.DashEnabled);
	}
}
