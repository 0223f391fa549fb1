/*
 * Finishes the grandmaster arena outro. SetCutScene makes the elevator reset when it is disabled,
 * and SetScene places the player facing right. EndCutscene fires the defeat event, disables the
 * arena trigger, plays the conduit sound, activates the arena checkpoint and saves.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class GrandmasterArenaOutroCutsceneHelper : CutsceneHelper
{
  [SerializeField]
  private BGPlatformPathMovement _elevator;

  [SerializeField]
  private Transform _YuiPosition;

  [SerializeField]
  private GameObject _grandMasterArenaTrigger;

  [SerializeField]
  private string ConduitStopSfxName = null;

  public override void PlayCutscene()
  {
    base.PlayCutscene();

  }

  public override void StartCutscene()
  {
    base.StartCutscene();

  }

  public void SetCutScene()
  {
    // The elevator returns to its start position whenever it is disabled.
    _elevator.ResetPositionOnDisable = true;
  }

  public override void EndCutscene()
  {
    // The defeat event and the trigger shutdown happen before the base class ends the cutscene.
    MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.GrandmasterDefeated));
    _grandMasterArenaTrigger.SetActive(false);

    base.EndCutscene();

    PersistentSingleton<SoundManager>.Instance.PlaySound(ConduitStopSfxName, Singleton<LevelManager>.Instance.Players[0].gameObject);
    Debug.Log("ConduitStopSfxName");

    // activate checkpoint in grandmaster arena
    GameObject checkpointObject = GameObject.Find("Checkpoint_GrandmasterArena");

    // Needs an active object with this name, because GameObject.Find returns null otherwise.
    checkpointObject.GetComponent<BGCheckPoint>().ActivateCheckpoint(true);

    // Saves last, after the checkpoint is active, so the save holds the arena checkpoint.
    SaveLoad.SaveGame(false);
  }


  public void SetScene()
  {
    GameObject playerObject = Singleton<LevelManager>.Instance.Players[0].gameObject;
    playerObject.transform.position = _YuiPosition.position;
    BGCharacter playerCharacter = playerObject.GetComponent<BGCharacter>();

    // Flips only when facing left, so the player always ends up facing right.
    if (!playerCharacter.IsFacingRight)
    {
      playerCharacter.Flip();
    }
  }



  public void SetElevatorPosition()
  {
  }
}
