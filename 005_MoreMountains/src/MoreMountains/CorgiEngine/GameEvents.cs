/*
 * Exposes game actions as public methods, mostly working on the first player in
 * LevelManager.Instance.Players, so the first player must exist before any of them are called.
 * Each Unlock/Lock pair sets three things in step: the player's ability component, the matching
 * GameManager flag and a boolean in the GameManager's Fungus flowchart. EnableAllSpecialAbilities
 * chains the unlocks, tops up the inventory and refreshes the HUD. Other methods forward to
 * BGLevelManager, SaveLoad and Helpers, or run coroutines and delayed calls on this behaviour, so
 * it must stay active for those to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine
{
	public class GameEvents : MonoBehaviour
	{
		protected GameObject _currentlySelectedGO;

		public void EnableAllSpecialAbilities()
        {
			// The crystal collector is unlocked first, so the capacity read below is the one that
			// applies after SetLevel(1).
			UnlockCrystalCollectorAbility();
			UnlockDoubleJumpAbility();
			UnlockDashAbility();
			UnlockMegastompAbility();
			UnlockWallJumpingAbility();
			UnlockBombAbility();
			UnlockTimeFreezeAbility();
			UnlockEnergyLight();

			// Unlock Max Crystals
			BGCharacterInventory characterInventory = LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>();
			// Adds only the missing crystals: with a capacity of 10 and 3 held, AddItem receives
			// 7.
			int maxMoneymen = LevelManager.Instance.Players[0].GetComponent<AncientInterfaceCrystalCollector>().GetCurrentCapacity();
			int currentMoneymen = characterInventory.MainInventory.GetQuantity("Crystal");
			characterInventory.MainInventory.AddItem(characterInventory.CrystalItem, maxMoneymen-currentMoneymen);

			// Unlock Max Shards
			currentMoneymen = characterInventory.MainInventory.GetQuantity("MonolithShard");
			// Tops shards up to a fixed six: holding 2 adds 4.
			characterInventory.MainInventory.AddItem(characterInventory.ShardItem, 6-currentMoneymen);

			// Increase Maximum Health
			MMEventManager.TriggerEvent(new CorgiEngineGameEvent(GameMethods.IncreaseMaximumHealth, 0));

			// The dream flag is cleared before the HUD refresh so the refreshed HUD reflects the
			// non-dream state.
			BGLevelManager.Instance.IsDream = false;
			HUDController.Instance.RefreshHUD();
		}

		public void UnlockDoubleJumpAbility()
        {
			Character player = LevelManager.Instance.Players[0];
			BGCharacterJump jump = player.GetComponent<BGCharacterJump>();
			// Setting the limit alone is not enough; ResetNumberOfJumps is called after it so the
			// jump component picks up the new count of 2.
			jump.NumberOfJumps = 2;
			jump.ResetNumberOfJumps();
			// The GameManager flag and the flowchart variable are set together so code and Fungus
			// dialogs see the same unlock state.
			GameManager.Instance.DoubleJumpEnabled = true;
			GameManager.Instance.Flowchart.SetBooleanVariable("hasDoubleJump", true);
		}

		public void LockDoubleJumpAbility()
		{
			Character player = LevelManager.Instance.Players[0];
			BGCharacterJump jump = player.GetComponent<BGCharacterJump>();
			jump.NumberOfJumps = 1;
			jump.ResetNumberOfJumps();
			GameManager.Instance.DoubleJumpEnabled = false;
			GameManager.Instance.Flowchart.SetBooleanVariable("hasDoubleJump", false);
		}

		public void UnlockDashAbility()
        {
			Character	player = LevelManager.Instance.Players[0];
			BGCharacterDash characterDash = player.GetComponent<BGCharacterDash>();
			characterDash.AbilityPermitted = true;
			GameManager.Instance.DashEnabled = true;
			GameManager.Instance.Flowchart.SetBooleanVariable("hasDash", true);
		}

		public void LockDashAbility()
		{
			Character player = LevelManager.Instance.Players[0];
			BGCharacterDash characterDash = player.GetComponent<BGCharacterDash>();
			characterDash.AbilityPermitted = false;
			GameManager.Instance.DashEnabled = false;
			GameManager.Instance.Flowchart.SetBooleanVariable("hasDash", false);
		}

		public void UnlockMegastompAbility()
		{
			Character	player = LevelManager.Instance.Players[0];
			BGCharacterMegastomp characterMegastomp = player.GetComponent<BGCharacterMegastomp>();
			characterMegastomp.AbilityPermitted = true;
			GameManager.Instance.MegastompEnabled = true;
			GameManager.Instance.Flowchart.SetBooleanVariable("hasMegastomp", true);
		}

		public void LockMegastompAbility()
		{
			Character player = LevelManager.Instance.Players[0];
			BGCharacterMegastomp characterMegastomp = player.GetComponent<BGCharacterMegastomp>();
			characterMegastomp.AbilityPermitted = false;
			GameManager.Instance.MegastompEnabled = false;
			GameManager.Instance.Flowchart.SetBooleanVariable("hasMegastomp", false);
		}

		public void UnlockWallJumpingAbility()
		{
			Character	player = LevelManager.Instance.Players[0];
			BGCharacterWalljump walljump = player.GetComponent<BGCharacterWalljump>();
			walljump.AbilityPermitted = true;
			GameManager.Instance.WallJumpEnabled = true;
			GameManager.Instance.Flowchart.SetBooleanVariable("hasWalljump", true);
		}

		public void LockWallJumpingAbility()
		{
			Character player = LevelManager.Instance.Players[0];
			BGCharacterWalljump walljump = player.GetComponent<BGCharacterWalljump>();
			walljump.AbilityPermitted = false;
			GameManager.Instance.WallJumpEnabled = false;
			GameManager.Instance.Flowchart.SetBooleanVariable("hasWalljump", false);
		}

		public void UnlockBombAbility()
		{
			Character	player = LevelManager.Instance.Players[0];
			BGCharacterBomb bomb = player.GetComponent<BGCharacterBomb>();
			bomb.AbilityPermitted = true;
			GameManager.Instance.BombEnabled = true;
			GameManager.Instance.Flowchart.SetBooleanVariable("hasBomb", true);
		}

		public void LockBombAbility()
		{
			Character player = LevelManager.Instance.Players[0];
			BGCharacterBomb bomb = player.GetComponent<BGCharacterBomb>();
			bomb.AbilityPermitted = false;
			GameManager.Instance.BombEnabled = false;
			GameManager.Instance.Flowchart.SetBooleanVariable("hasBomb", false);
		}

		public void UnlockTimeFreezeAbility()
		{
			Character	player = LevelManager.Instance.Players[0];
			BGCharacterTimeFreeze timeFreeze = player.GetComponent<BGCharacterTimeFreeze>();
			timeFreeze.AbilityPermitted = true;
			GameManager.Instance.TimeFreezeEnabled = true;
			GameManager.Instance.Flowchart.SetBooleanVariable("hasTimeFreeze", true);
			// Only the unlock updates the HUD; LockTimeFreezeAbility below leaves the HUD as it
			// is.
			HUDController.Instance.TimeFreezeActive();
		}

		public void LockTimeFreezeAbility()
		{
			Character	player = LevelManager.Instance.Players[0];
			BGCharacterTimeFreeze timeFreeze = player.GetComponent<BGCharacterTimeFreeze>();
			timeFreeze.AbilityPermitted = false;
			GameManager.Instance.TimeFreezeEnabled = false;
			GameManager.Instance.Flowchart.SetBooleanVariable("hasTimeFreeze", false);
		}

		public void UnlockCrystalCollectorAbility()
		{
			// Unlocking sets the collector to level 1; other levels go through
			// SetAncientInterfaceCrystalCollector directly.
			SetAncientInterfaceCrystalCollector(1);
		}

		public void SetAncientInterfaceCrystalCollector(int value)
		{
			Character player = LevelManager.Instance.Players[0];
			player.GetComponent<AncientInterfaceCrystalCollector>().SetLevel(value);
		}

		public void UnlockEnergyLight()
		{
			GameManager.Instance.EnergyLightEnabled = true;
			LevelManager.Instance.Players[0].GetComponent<BGCharacterEnergyLight>().AbilityPermitted = true;
		}

		public void LockEnergyLight()
		{
			GameManager.Instance.EnergyLightEnabled = false;
			LevelManager.Instance.Players[0].GetComponent<BGCharacterEnergyLight>().AbilityPermitted = false;
		}

		public void SetFirstTimeTravelProcess()
		{
			// Does nothing until the first time travel has happened; after that it swaps the
			// tutorial objects and the past/future versions of the tagged character.
			if (GameManager.Instance.FirstTimeTravelActivated)
			{
				Helpers.SetActiveByTag("Tut1DisableAfterFirstTimeTravel",false);
				Helpers.SetActiveByTag("Tut1EnableAfterFirstTimeTravel",true);
				Helpers.SetActiveByTag("Kiko_Future",false);
				Helpers.SetActiveByTag("Kiko_Past",true);
			}
		}
		
		public void UnlockPathMovement(GameObject gameObject)
        {
			gameObject.GetComponent<BGPathMovement>().enabled = true;
		}

		public void DisableDialog(GameObject gameObject)
		{
			UnityEngine.Debug.Log("!!!!! DisableDialog");
		}

		public void DialogFinish(GameObject gameObject)
		{
			UnityEngine.Debug.Log("!!!!! DialogFinish");
		}

		public void SetPlayerToIdle()
        {
			// A player under ControlledMovement keeps its current movement state, so scripted
			// movement is not broken by this call.
			if(LevelManager.Instance.Players[0].ConditionState.CurrentState != CharacterStates.CharacterConditions.ControlledMovement)
            {
				LevelManager.Instance.Players[0].MovementState.ChangeState(CharacterStates.MovementStates.Idle);
			}
        }

		public void EnableCorgiCamera(bool value)
		{
			BGLevelManager.Instance.Camera2d.FollowHorizontal = value;
			BGLevelManager.Instance.Camera2d.FollowVertical = value;
		}

		public void ShowPlayerBubble()
        {
            if (GameManager.Instance.Flowchart != null)
			{
				// Characters are frozen before the "Yui" block runs and are unfrozen by the
				// parameterless DialogFinish set as the flowchart's completion action.
				BGLevelManager.Instance.FreezeAllCharacters();

				Fungus.Flowchart mFlowchart = GameManager.Instance.Flowchart;

				if (mFlowchart)
				{
					Fungus.Block yuiBlock = mFlowchart.FindBlock("Yui");

					if (yuiBlock)
					{
						mFlowchart.OnCompleteAction = this.DialogFinish;
						StartCoroutine(yuiBlock.Execute());
					}
				}
			}
		}

		private void DialogFinish()
        {
			BGLevelManager.Instance.UnFreezeAllCharacters();
		}

		public void ShowPlayerHint()
        {
			if (GameManager.Instance.Flowchart != null)
            {
				// The completion action is cleared first so a callback left by ShowPlayerBubble
				// does not unfreeze characters when this hint finishes.
				GameManager.Instance.Flowchart.OnCompleteAction = null;
				GameManager.Instance.Flowchart.ExecuteBlock("Yui");
			}
			else
            {
				Debug.Log("Flowchart neexistuje");
			}
		}

		public void PauseGame()
        {
		}

		public void UnPauseGame()
        {
		}

		public void TogglePauseWithoutScreen()
        {
			ButtonActivated buttonActivated = LevelManager.Instance.Players[0].GetComponent<BGCharacterButtonActivation>().ButtonActivatedZone;

			// Before pause is toggled, the FungusInteractable on the button zone the player is
			// standing in, if there is one, is switched back on.
			if (buttonActivated != null)
            {
				if (buttonActivated.GetComponent<FungusInteractable>())
                {
					buttonActivated.GetComponent<FungusInteractable>().Enabled = true;
				}
			}

			GameManager.Instance.TogglePauseWithoutScreen();
		}

		public void FreezeAllCharacters()
		{
			BGLevelManager.Instance.FreezeAllCharacters();
		}

		public void UnFreezeAllCharacters()
        {
			BGLevelManager.Instance.UnFreezeAllCharacters();
		}

		public void PauseCharacter()
        {
			foreach(Character character in LevelManager.Instance.Players)
            {
				BGCharacterPause pauser = character.GetComponent<BGCharacterPause>();

				if (pauser)
				{
					pauser.PauseCharacter();
				}
			}
        }

		public void UnPauseCharacter()
        {
			// Unlike PauseCharacter, which skips players without BGCharacterPause, this returns at
			// the first such player, so players after it in the list are not unpaused.
			foreach (Character character in LevelManager.Instance.Players)
			{
				BGCharacterPause pauser = character.GetComponent<BGCharacterPause>();

				if (pauser == null)
					return;

				pauser.UnPauseCharacter();
			}
		}

		public void OnCinematicEnd()
		{
			BGLevelManager.Instance.OnCinematicEnd();
		}

		public void EnableColliderOnObject(GameObject gameObject, bool enable)
		{
			gameObject.GetComponent<Collider2D>().enabled = enable;
		}

		public void EnableFungusOnObject(GameObject gameObject, bool enable)
		{
			UnityEngine.Debug.Log("!!!!! EnableFungusOnObject");
		}

		public void GateOpen(GameObject gameObject)
		{
			StartCoroutine(gameObject.GetComponent<Gate>().OpenStoneGate());
		}

		public void SwitchTime(float delay = .75f)
		{
			StartCoroutine(SwitchTimeFxExit(delay));
		}

		/// <summary>
		/// The order matters: the transition starts, one short wait later the era is toggled, and
		/// graphics, player and clouds are set from the new IsFuture value.
		/// </summary>
		protected IEnumerator SwitchTimeFxExit(float delay)
        {
			yield return new WaitForSeconds(delay);
			BGLevelManager.Instance.InitTimeZoneTransition();
			yield return new WaitForSeconds(0.01f);
			BGLevelManager.Instance.ToggleFuturePast();
			BGLevelManager.Instance.SetLevelGraphicsBasedOnTime();
			BGLevelManager.Instance.SetPlayerBasedOnTime();
			
			// Clouds are spawned only in the cloud manager of the era just switched to.
			if (BGLevelManager.Instance.IsFuture)
				BGLevelManager.Instance.DayNightManager.CloudsManagerFuture.GetComponent<CloudsManager>().SpawnCloudsOnVisibleRandomPosition();
			else
				BGLevelManager.Instance.DayNightManager.CloudsManagerPast.GetComponent<CloudsManager>().SpawnCloudsOnVisibleRandomPosition();

			yield return new WaitForSeconds(0.01f);
		}

		// Save Game
		public void SaveGame(bool saveCheckpointData = false)
        {
			SaveLoad.SaveGame(saveCheckpointData);
        }

		public void LoadGame()
        {
			SaveLoad.LoadGame();
		}

		public void DeleteGame()
        {
			SaveLoad.DeleteAllGameProfiles();
		}

		public void FungusLevel1BombTutorial(GameObject go, bool showText)
        {
			go.GetComponent<InteractableItem>().ShowText = showText;
        }	

		public void SetActiveByTag(string tag)
		{
			Helpers.SetActiveByTag(tag, true);
		}

		public void SetInactiveByTag(string tag)
		{
			Helpers.SetActiveByTag(tag, false);
		}

		public void DestroyWallNearTunnelForest()
        {
			Helpers.ResetCameraNumericBoundaries(true);
			BGLevelManager.Instance.Camera2d.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake>().Shake(0);

			// Deactivating the wall is delayed 0.99 s after the shake starts; Invoke looks the
			// method up by name, so renaming DestroyWallNearTunnelForest1 breaks this call.
			Invoke("DestroyWallNearTunnelForest1", 0.99f);
        }

		protected void DestroyWallNearTunnelForest1()
        {
			Helpers.SetActiveByTag("WallNearTunnelForest", false);
		}

		public void SetDogIsBack(bool value)
        {
			 GameManager.Instance.Flowchart.SetBooleanVariable("isDogBack", value);
		}
	}
}
