/*
 * Cutscene helper that hides the player during the scene, then swaps additive scene parts and
 * shows the player again, facing right, at a set position. It snaps the camera to the elevator
 * with smoothing set to zero and saves at the grandmaster arena checkpoint.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using MoreMountains.Tools;

public class TeleportToConduitCutsene : CutsceneHelper
{
    [SerializeField] private Transform _elevatorTeleportPosition;
    [SerializeField] private Transform _YuiAfterCutscenePosition;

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
        base.StartCutscene();
    }

    public void HideYui()
    {
        // TeleportToConduit reactivates the player, so this must run before it.
        LevelManager.Instance.Players[0].gameObject.gameObject.SetActive(false);
    }
    
    public void TeleportToConduit()
    {
        Helpers.TurnOnAdditiveScene(3);
        Helpers.TurnOffAdditiveScenes(2);

        var Yui = LevelManager.Instance.Players[0].gameObject;
        var YuiChar = Yui.GetComponent<BGCharacter>();
        
        // Flipping only when the player faces left means the player always ends facing right.
        if (YuiChar.IsFacingRight == false)
        {
            YuiChar.Flip();
        }
        
        Yui.gameObject.SetActive(true);
        Yui.gameObject.GetComponent<BGCorgiController>().Teleport(_YuiAfterCutscenePosition.position);
        BGLevelManager.Instance.Camera2d.MoveCameraInstantlyToPosition(_elevatorTeleportPosition.position);
        // Zero smoothness, following on both axes and ResetMovement keep the camera from easing in
        // after the instant move.
        BGLevelManager.Instance.Camera2d.HorizontalFollowSmoothness = 0;
        BGLevelManager.Instance.Camera2d.VerticalFollowSmoothness = 0;
        BGLevelManager.Instance.Camera2d.FollowHorizontal = true;
        BGLevelManager.Instance.Camera2d.FollowVertical = true;
        BGLevelManager.Instance.Camera2d.ResetMovement();
        Helpers.ResetCameraNumericBoundaries();
        
        
        GameObject.Find("Checkpoint_GrandmasterArena").GetComponent<BGCheckPoint>().ActivateCheckpoint(true);

        SaveLoad.SaveGame(false);
    }
}
