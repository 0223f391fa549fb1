/*
 * Lets the player choose to finish the game. TriggerDialog runs one of two dialogs depending on
 * the artifact state. EndGameConfirmation freezes all characters and turns off player and input
 * detection. It then opens a confirmation panel whose warning text depends on the artifacts.
 * Confirming calls TriggerEndGameCutscene and raises one of two achievements, while cancelling
 * calls CancelEndGame. Both paths undo the same three freeze steps.
 */
using Assets.SimpleLocalization;
using JALVIBEX.ConsoleManagers.Achievements;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

public class EndGameTrigger : MonoBehaviour
{
    /// <summary>
    /// Used when every artifact is collected; the next field is used when any are missing.
    /// </summary>
    public FungusInteractable FungusInteractableAllArtifactsCollected;
    public FungusInteractable FungusInteractableMissingArtifacts;

    /// <summary>
    /// Runs the dialog for all artifacts collected, or the dialog for missing artifacts otherwise.
    /// </summary>
    public void TriggerDialog()
    {

        if (Singleton<CollectiblesController>.Instance.CheckArtifactsCollected())
        {
            FungusInteractableAllArtifactsCollected.RunDialogFromScript();
        }
        else
        {
            FungusInteractableMissingArtifacts.RunDialogFromScript();
        }
    }

    public void EndGameConfirmation()
    {
        // Everything is frozen before the panel opens, so nothing moves while the player decides.
        BGLevelManager.Instance.FreezeAllCharacters();
        PersistentSingleton<BGInputManager>.Instance.DisablePlayerInput();
        InputManager.Instance.InputDetectionActive = false;

        if (Singleton<CollectiblesController>.Instance.CheckArtifactsCollected())
        {
            // The confirm callback starts the cutscene first and then adds progress 1 to the
            // achievement for a full collection. CancelEndGame is passed as the cancel action.
            PersistentSingleton<UIController>.Instance.OpenConfirmationDialogPanel(LocalizationManager.Localize("GAMETEXT.EndGameWarningTittle"),LocalizationManager.Localize("GAMETEXT.GameEndWarningArtifactsCollected") , ()=>
            {
                TriggerEndGameCutscene();
                MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(YesterMorrowAchievements.THE_FIRST_GRANDMISTRESS,1);

            }, CancelEndGame);
        }
        else
        {
            // Same flow as above, but with the missing-artifacts warning and a different
            // achievement.
            PersistentSingleton<UIController>.Instance.OpenConfirmationDialogPanel(LocalizationManager.Localize("GAMETEXT.EndGameWarningTittle"),LocalizationManager.Localize("GAMETEXT.GameEndWarningArtifactsMissing") , ()=>
            {
                TriggerEndGameCutscene();
                MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(YesterMorrowAchievements.THE_PRICE_OF_PEACE,1);
            }, CancelEndGame);
        }
    }

    /// <summary>
    /// Both choices play the same cutscene ID; the later ending cutscenes split again on the
    /// artifact state.
    /// </summary>
    private void TriggerEndGameCutscene()
    {
        BGLevelManager.Instance.UnFreezeAllCharacters();
        PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();
        InputManager.Instance.InputDetectionActive = true; //Enable the player to move right after the cutscene
        Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.EndGameGoodEnding);
    }

    /// <summary>
    /// Undoes exactly the three freeze steps from EndGameConfirmation.
    /// </summary>
    private void CancelEndGame()
    {
        BGLevelManager.Instance.UnFreezeAllCharacters();
        PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();
        InputManager.Instance.InputDetectionActive = true;
    }
}
