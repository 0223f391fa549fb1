/*
 * Moves the player to the "CP_KikoGoesAfterTormentor" checkpoint and swaps additive scenes during
 * a cutscene. PlayNextCutscene then chains into the TormentorDestroysWall cutscene through
 * CutScenesManager.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class KikoGoAfterTormentorCutscene : CutsceneHelper
{
  [SerializeField]
  private Transform CameraStartPosition;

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
    // Requires an active object with this name, because the following lines dereference it without
    // a check.
    GameObject cutscenetTargetPosition = GameObject.Find("CP_KikoGoesAfterTormentor");

    cutscenetTargetPosition.GetComponent<BGCheckPoint>().ActivateCheckpoint(true);
    Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().Teleport(cutscenetTargetPosition.transform.position);
    // The camera is snapped before the scene swap and again after it, then its bounds are reset.
    Singleton<BGLevelManager>.Instance.Camera2d.MoveCameraInstantlyToPosition(cutscenetTargetPosition.transform.position);

    // Loads the checkpoint's own scene part, then unloads those tied to this object.
    Helpers.TurnOnAdditiveScene(cutscenetTargetPosition.GetComponent<BGCheckPoint>().AdditiveScenePart);
    Helpers.TurnOffAdditiveScenes(gameObject);

    Singleton<BGLevelManager>.Instance.Camera2d.MoveCameraInstantlyToPosition(cutscenetTargetPosition.transform.position);
    Helpers.ResetCameraNumericBoundaries(true);
  }

  public void PlayNextCutscene()
  {
    // Hands control to the next cutscene by ID.
    Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.TormentorDestroysWall);
  }
}
