/*
 * End-of-arena cutscene for the desert dragon. It anchors the player's speech bubble to a helper
 * object placed at a fixed offset from the player, and clears that override on stop or when
 * chaining to the goodbye cutscene. TeleportToNewLocation broadcasts the dragon-defeated event. If
 * CP_MirageAfterDragon exists, it then switches additive scene parts, activates that checkpoint,
 * moves the player and camera there, and saves.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class DesertDragonArenaEndCutscene : CutsceneHelper
{
    [SerializeField] private Vector3 _dialogBubbleOffset;
    [SerializeField] private GameObject dialogBubbleTarget;
    
    private BubbleDialogPosition _yuiDialogPosition;

    public override void PlayCutscene()
    {
        base.PlayCutscene();
    }

    public override void EndCutscene()
    {
        base.EndCutscene();
    }

    public override void StartCutscene()
    {
        // The bubble target is set before base.StartCutscene runs, so it is in place when
        // EventOnStartCutscene is invoked.
        _yuiDialogPosition = PersistentSingleton<HUDController>.Instance.SayDialogBubble.GetComponent<BubbleDialogPosition>();
        SetYuiDialogPosition();
        base.StartCutscene();
    }

    public void SetYuiDialogPosition()
    {
        dialogBubbleTarget.transform.position = LevelManager.Instance.Players[0].gameObject.transform.position + _dialogBubbleOffset;
        _yuiDialogPosition.CutSceneTarget = dialogBubbleTarget;
        _yuiDialogPosition.IsCutscenePlaying = true;
    }

    public override void StopCutscene()
    {
        _yuiDialogPosition.IsCutscenePlaying = false;
        base.StopCutscene();
    }

    public void TeleportToNewLocation()
    {
        MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.DesertDragonDefeated));
        var checkpoint = GameObject.Find("CP_MirageAfterDragon");
        if (checkpoint)
        {
            Helpers.TurnOnAdditiveScene(checkpoint.GetComponent<BGCheckPoint>().AdditiveScenePart);
            Helpers.TurnOffAdditiveScenes(6);

            checkpoint.GetComponent<BGCheckPoint>().ActivateCheckpoint(true);
            // The player lands 0.6 right and 0.3 up from the checkpoint, while the camera jumps to
            // the checkpoint itself; ResetMovement follows the instant move.
            LevelManager.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().Teleport(checkpoint.transform.position + new Vector3(0.6f, 0.3f, 0) );
            Singleton<BGLevelManager>.Instance.Camera2d.MoveCameraInstantlyToPosition(checkpoint.transform.position);
            Singleton<BGLevelManager>.Instance.Camera2d.ResetMovement();
            
            SaveLoad.SaveGame(true);
            Helpers.ResetCameraNumericBoundaries(true);
        }
    }
    
    public void PlayNextCutscene()
    {
        _yuiDialogPosition.IsCutscenePlaying = false;
        Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.DesertDragonGoodbye);
    }
    
}
