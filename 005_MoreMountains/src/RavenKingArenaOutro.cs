/*
 * Ends the raven king fight. MoveYuiToPosition places the player near the throne facing right.
 * TeleportToNewLocation sets outdoor lighting, fires RavenKingDefeated, moves the player and
 * camera to "CP_ThroneRoost" plus _teleportOffset, swaps scenes and starts the
 * TeleportAfterRavenDefeated cutscene.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class RavenKingArenaOutro : CutsceneHelper
{
  [SerializeField]
  private Transform YuiPosition;

  [SerializeField]
  private Vector3 _teleportOffset;

  /// <summary>
  /// Adds a TEST entry to the component's Inspector context menu that plays the cutscene.
  /// </summary>
  [ContextMenu("TEST")]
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

  // Change Yui's position to close to the throne before turning on the scene for flashback
  public void MoveYuiToPosition()
  {
    // Faces the player right after teleporting, flipping only if needed.
    Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().Teleport(YuiPosition.position);
    BGCharacter _player = Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
    if (!_player.IsFacingRight)
    {
      _player.Flip();
    }

  }

  public void TeleportToNewLocation()
  {
    //Return to timetravel
    Singleton<BGLevelManager>.Instance.DayNightManager.SetIsInCave(false);
    // Clearing both the cave and house flags gives outdoor lighting, and UpdateColors applies it.
    Singleton<BGLevelManager>.Instance.DayNightManager.SetIsInHouse(false);
    Singleton<BGLevelManager>.Instance.DayNightManager.UpdateColors();

    // The defeat event is broadcast before the teleport.
    MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.RavenKingDefeated));

    //Set player & camera position
    GameObject cutscenetTargetPosition = GameObject.Find("CP_ThroneRoost");

    // Find the position to place Yui
    Vector3 teleportPosition = cutscenetTargetPosition.transform.position + _teleportOffset;

    // Uses the checkpoint's scene part and activation, but the player lands at the checkpoint
    // position plus _teleportOffset. For example, a checkpoint at (10, 2, 0) with an offset of (1,
    // 0, 0) gives (11, 2, 0).
    Helpers.TurnOnAdditiveScene(cutscenetTargetPosition.GetComponent<BGCheckPoint>().AdditiveScenePart);
    cutscenetTargetPosition.GetComponent<BGCheckPoint>().ActivateCheckpoint(true);
    Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().Teleport(teleportPosition);

    // The camera snaps to the same offset point as the player.
    Singleton<BGLevelManager>.Instance.Camera2d.MoveCameraInstantlyToPosition(teleportPosition);
    Helpers.ResetCameraNumericBoundaries(true);

    // Unloads part 6 before the follow-up cutscene starts.
    Helpers.TurnOffAdditiveScenes(6);

    // Start cutscene with father dancing
    Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.TeleportAfterRavenDefeated);
  }
}
