/*
 * Handles the portals-disrupted cutscene. TeleportYui places the player facing right, and
 * StopParticleEffects halts the listed effects. StartNextCutscene fires the PortalsDisrupted
 * event, swaps additive scenes, moves the player and camera into the ice chamber, and chains into
 * the FatherTravelClocktower cutscene.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Com.LuisPedroFonseca.ProCamera2D;

public class PortalsDisruptedCutscene : CutsceneHelper
{
  [SerializeField]
  private Transform _YuiTeleportPosition;

  [SerializeField]
  private Transform _YuiTeleportIceChamber;

  [SerializeField]
  private ParticleSystem[] _PFXs;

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

  public override void StopCutscene()
  {
    base.StopCutscene();
  }

  public override void SkipCutscene()
  {
    base.SkipCutscene();
  }

  public void TeleportYui()
  {
    // The teleport goes through the controller, and the character then flips only when facing
    // left.
    Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().Teleport(_YuiTeleportPosition.position);

    BGCharacter _player = Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
    if (!_player.IsFacingRight)
    {
      _player.Flip();
    }

  }

  public void StartNextCutscene()
  {
    // The event is raised before the scene swap and the teleport.
    MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.PortalsDisrupted));

    // Loads additive part 3 and unloads part 8 before the player is moved into it.
    Helpers.TurnOnAdditiveScene(3);
    Helpers.TurnOffAdditiveScenes(8);

    Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().Teleport(_YuiTeleportIceChamber.position);
    Singleton<BGLevelManager>.Instance.Camera2d.MoveCameraInstantlyToPosition(_YuiTeleportIceChamber.position);
    // Zero smoothness with following on both axes lets the camera hold the new position without
    // easing, and ResetMovement and the bounds reset follow it.
    Singleton<BGLevelManager>.Instance.Camera2d.HorizontalFollowSmoothness = 0;
    Singleton<BGLevelManager>.Instance.Camera2d.VerticalFollowSmoothness = 0;
    Singleton<BGLevelManager>.Instance.Camera2d.FollowHorizontal = true;
    Singleton<BGLevelManager>.Instance.Camera2d.FollowVertical = true;
    Singleton<BGLevelManager>.Instance.Camera2d.ResetMovement();
    Helpers.ResetCameraNumericBoundaries(true);

    // Yui flip in case the activation is upside down
    BGCharacter _player = Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
    if (!_player.IsFacingRight)
    {
      _player.Flip();
    }

    // Starts the next cutscene only after position, camera and facing are set.
    Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.FatherTravelClocktower);
  }

  public void StopParticleEffects()
  {
    // Stops every system in _PFXs using the default Stop behaviour.
    foreach (ParticleSystem _PFX in _PFXs)
    {
      _PFX.Stop();
    }
  }
}
