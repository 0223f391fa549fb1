/*
 * Cutscene helper for the rescue of Haro. Its lifecycle overrides pass straight to CutsceneHelper,
 * and its public steps fade the camera through HUDController and move the player to a named
 * checkpoint. TeleportToNewLocation also switches the day-night manager to indoor lighting,
 * broadcasts SavedHaro and starts the HaroSavedBackHome cutscene, handing the sequence on to that
 * cutscene.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class SavedHaroCutscene : CutsceneHelper
{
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

    public void FadeOut()
    {
        PersistentSingleton<HUDController>.Instance.FadeOutCamera(.5f);
    }

    public void FadeIn()
    {
        PersistentSingleton<HUDController>.Instance.FadeInCamera(.5f);
    }
    
    public void TeleportToNewLocation()
    {
        // Find returns null when no active object has this name, and the next line would then
        // throw.
        var teleportTransform = GameObject.Find("CP_TeleportAfterSavingHaro");
        teleportTransform.GetComponent<BGCheckPoint>().ActivateCheckpoint(true);
        LevelManager.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().Teleport(teleportTransform.transform.position);
        BGLevelManager.Instance.Camera2d.MoveCameraInstantlyToPosition(teleportTransform.transform.position);
        Helpers.TurnOnAdditiveScene(teleportTransform.GetComponent<BGCheckPoint>().AdditiveScenePart);
        Helpers.TurnOffAdditiveScenes(11);
        BGLevelManager.Instance.DayNightManager.SetIsInCave(false);
        BGLevelManager.Instance.DayNightManager.SetIsInHouse(true);
        BGLevelManager.Instance.DayNightManager.UpdateColors();
        MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.SavedHaro));
        Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.HaroSavedBackHome);
    }
}
