using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class MeetingFatherIceIsland : CutsceneHelper
{
  [SerializeField]
  private Transform _YuiHidePosition;

  [SerializeField]
  private Transform _YuiAfterCutscenePosition;

  [SerializeField]
  private GameObject _npc_yui;

  BubbleDialogPosition _yuiDialogPosition;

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

  public void SetSceneMidCutscene()
  {
    // Move Yui to new position
    Singleton<LevelManager>.Instance.Players[0].gameObject.gameObject.transform.position = _YuiHidePosition.position;

    // Move bubble
    _yuiDialogPosition = PersistentSingleton<HUDController>.Instance.SayDialogBubble.GetComponent<BubbleDialogPosition>();
    // The say-bubble is attached to the NPC instead of the hidden player.
    _yuiDialogPosition.CutSceneTarget = _npc_yui.gameObject;
    _yuiDialogPosition.IsCutscenePlaying = true;

  }

  public void SetScenePostCutscene()
  {

    Singleton<LevelManager>.Instance.Players[0].gameObject.gameObject.transform.position = _YuiAfterCutscenePosition.position;
    // Uses the reference cached in SetSceneMidCutscene, so calling this first throws
    // NullReferenceException.
    _yuiDialogPosition.IsCutscenePlaying = false;


  }
}
