/*
 * Cutscene helper for rescuing the mother. TeleportToNewLocation marks the desert-island story
 * complete and switches to indoor lighting. It moves the player and camera to a fixed Transform
 * and makes the desert default checkpoint active. It then broadcasts SavedMother and saves.
 * StartNextCutscene chains into SurvivorsRescued.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class SavedMotherCutscene : CutsceneHelper
{
    [SerializeField] private Transform _teleportPosition;
    
    public override void PlayCutscene()
    {
        base.PlayCutscene();
    }

    public override void StartCutscene()
    {
        base.StartCutscene();
    }

    public override void EndCutscene()
    {
       base.EndCutscene();
    }
    
    public void TeleportToNewLocation()
    {
        var dayNightManager = BGLevelManager.Instance.DayNightManager;
        
        PersistentSingleton<GameManager>.Instance.SetDesertIslandStoryComplete();
        
        BGLevelManager.Instance.DayNightManager.SetIsInCave(false);
        BGLevelManager.Instance.DayNightManager.SetIsInHouse(true);
        BGLevelManager.Instance.DayNightManager.UpdateColors();
        
        var spawnPoint = GameObject.Find("CP_DesertDefaultStartPoint");
        Helpers.TurnOnAdditiveScene(spawnPoint.GetComponent<BGCheckPoint>().AdditiveScenePart);
        spawnPoint.GetComponent<BGCheckPoint>().ActivateCheckpoint(true);
        // The player goes to _teleportPosition, not to the checkpoint object, although the
        // checkpoint supplies the additive scene part and becomes the active checkpoint.
        LevelManager.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().Teleport(_teleportPosition.position);
        BGLevelManager.Instance.Camera2d.MoveCameraInstantlyToPosition(spawnPoint.transform.position);
        MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.SavedMother));
        
        // This second camera move overrides the earlier one to the spawn point, so the camera ends
        // on _teleportPosition before its boundaries are reset.
        BGLevelManager.Instance.Camera2d.MoveCameraInstantlyToPosition(_teleportPosition.position);
        Helpers.ResetCameraNumericBoundaries();
        // Saving last records the story flag, checkpoint and position set above.
        SaveLoad.SaveGame();
    }

    public void StartNextCutscene()
    {
        Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.SurvivorsRescued);
    }
    
}
