/*
 * Runs a timeline-driven cutscene in which the player is hidden, the cave darkens, and the level
 * then resets to the home start point with the player waking up. Timeline signals call the public
 * methods in order. SetCutScene prepares the darkness and the camera. GoToNextCameraTarget,
 * StartSecondStage and CameraShake run mid-sequence. SetSceneHome switches era and position and
 * ends by calling TeleportToNewPosition, and WakeUpYuiAnimation plays last. All of them act on the
 * shared DayNightManager, reached through BGLevelManager. The dialog bubble's BubbleDialogPosition
 * is pinned to _YuiDialogPosition in TeleportToNewPosition and released again in EndCutscene.
 */
using System.Collections;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Playables;

public class FallingToStatueCutSceneHelper : CutsceneHelper
{
  [Space(10)]
  [Header("Darkness transition settings")]
  [SerializeField]
  private float fadeSpeed = 0.1f;

  [SerializeField]
  private float _startDarkness = 0.45f;

  [SerializeField]
  private float _endDarkness = 0.9f;

  [Header("References")]
  [SerializeField]
  private PlayableDirector _fallingToStatueTimeline;

  [SerializeField]
  private Transform _cutSceneCameraPosition;

  [SerializeField]
  private Transform _hideYuiPosition;

  [SerializeField]
  private ProCamera2DCinematics _cameraCinematics;

  [Header("Camera Shake Presets")]
  [SerializeField]
  private ShakePreset[] _cameraShakePresets;

  [Header("GameObjects")]
  [SerializeField]
  private GameObject[] _objectsToHideInCutScene;

  [SerializeField]
  private GameObject[] _objectsToDisableAfterCutscene;

  [Space(10)]
  [SerializeField]
  private string MotherObjectIntroGoSleepName = null;

  [SerializeField]
  private string MotherObject = null;

  [SerializeField]
  private GameObject _YuiDialogPosition;

  Fungus.Flowchart Flowchart;

  /// <summary>
  /// Fade progress from 0 to 1, advanced by fadeSpeed per frame in Darken_Coroutine.
  /// </summary>
  float lerpAmount = 0f;
  BubbleDialogPosition _yuiDialogPosition;

  public override void PlayCutscene()
  {
    base.PlayCutscene();
  }

  public override void StartCutscene()
  {
    base.StartCutscene();
    // Music stays off for the cutscene and is restarted by PlayIngameMusic at the end of
    // TeleportToNewPosition.
    PersistentSingleton<SoundManager>.Instance.StopIngameMusic();
  }

  public override void EndCutscene()
  {
    base.EndCutscene();
    // Gives control back to the first player.
    Singleton<LevelManager>.Instance.Players[0].UnFreeze();

    // The component is looked up again here instead of relying on the cached field, and clearing
    // the flag releases the bubble from the target set in TeleportToNewPosition.
    _yuiDialogPosition = PersistentSingleton<HUDController>.Instance.SayDialogBubble.GetComponent<BubbleDialogPosition>();
    _yuiDialogPosition.IsCutscenePlaying = false;
  }

  public override void StopCutscene()
  {
    base.StopCutscene();
  }

  public override void SkipCutscene()
  {
    base.SkipCutscene();
  }

  // disable all objects from the array to disable after cutscene
  private void DisableObjectsAfterCutscene()
  {
    for (int i = 0; i < _objectsToDisableAfterCutscene.Length; i++)
    {
      _objectsToDisableAfterCutscene[i].SetActive(false);
    }
  }

  /// <summary>
  /// True shows and false hides every object in _objectsToHideInCutScene, which lets one method
  /// serve both SetCutScene and SetSceneHome.
  /// </summary>
  private void EnableObjectsToHide(bool enabled)
  {
    for (int i = 0; i < _objectsToHideInCutScene.Length; i++)
    {
      _objectsToHideInCutScene[i].SetActive(enabled);
    }
  }

  //Change camera target from timeline signal
  public void GoToNextCameraTarget()
  {
    _cameraCinematics.GoToNextTarget();
  }

  //Change camera target and start darken sequence
  public void StartSecondStage()
  {
    // Moves the cinematic camera on, then fades CaveDepth from its current value toward
    // _endDarkness. After SetCutScene that runs from 0.45 to 0.9 with the defaults.
    _cameraCinematics.GoToNextTarget();

    //Start darken sequence
    StartCoroutine(Darken_Coroutine(
      Singleton<BGLevelManager>.Instance.DayNightManager.CaveDepth, _endDarkness));
  }

  //Reduce cave light sequence
  IEnumerator Darken_Coroutine(float startValue, float endValue)
  {
    // With start 0.45, end 0.9 and step 0.1, CaveDepth goes 0.45, 0.495, 0.54 and so on, one step
    // per frame, while lerpAmount stays below 1.
    while (lerpAmount < 1f)
    {
      Singleton<BGLevelManager>.Instance.DayNightManager.CaveDepth = Mathf.Lerp(startValue, endValue, lerpAmount);
      lerpAmount += fadeSpeed;
      yield return null;
    }

    // The loop exits before applying a factor of exactly 1, so the final value is set explicitly.
    Singleton<BGLevelManager>.Instance.DayNightManager.CaveDepth = endValue;

    yield return null;
  }

  public void SetCutScene()
  {
    // Hides the listed objects before the cinematic camera starts.
    EnableObjectsToHide(false);

    _cameraCinematics.Play();

    var playerPrefab = Singleton<LevelManager>.Instance.Players[0];

    // Move Yui to hide under the stone
    playerPrefab.gameObject.gameObject.transform.position = _hideYuiPosition.position;

    // The day-night cycle is turned on and jumped to a fixed time before the cave darkness is
    // applied.
    Singleton<BGLevelManager>.Instance.DayNightManager.IsTimeFlowing = true;

    // Set the time
    Singleton<BGLevelManager>.Instance.DayNightManager.SetSpecificTime(1f);

    // Darken the background
    Singleton<BGLevelManager>.Instance.DayNightManager.IsInCave = true;
    // Sets the initial darkness that StartSecondStage later fades from.
    Singleton<BGLevelManager>.Instance.DayNightManager.CaveDepth = _startDarkness;

    // Turn on some SFX
    Helpers.PlaySound("Festival_of_light_2", gameObject, true);
  }

  //Play camera shake timeline signal
  public void CameraShake(int index)
  {
    // An index outside _cameraShakePresets throws IndexOutOfRangeException.
    ProCamera2DShake.Instance.Shake(_cameraShakePresets[index]);
  }

  //Setup Scene Home
  public void SetSceneHome()
  {
    // Objects tagged to appear after the intro are switched on and their counterparts switched
    // off.
    Helpers.SetActiveByTag("EnableAfterForestIntro", true);
    Helpers.SetActiveByTag("DisableAfterForestIntro", false);

    //Stop camera cinematic
    _cameraCinematics.Stop();

    //Brighten up
    Singleton<BGLevelManager>.Instance.DayNightManager.CaveDepth = 0f;
    // Darkness is reset to 0 and the cave flag cleared, which undoes SetCutScene and the fade.
    Singleton<BGLevelManager>.Instance.DayNightManager.IsInCave = false;

    // Disable objects
    DisableObjectsAfterCutscene();

    // Moves the shared Fungus flowchart's dialog step so later conversations continue from step 1.
    PersistentSingleton<GameManager>.Instance.Flowchart.SetIntegerVariable("YuiDialogStep", 1);

    //Setup future era
    Singleton<BGLevelManager>.Instance.ToggleFuturePast();
    // These calls run in a fixed order after the era toggle: references, then level graphics, then
    // the player.
    Singleton<BGLevelManager>.Instance.GetReferencesToObjects();
    Singleton<BGLevelManager>.Instance.SetLevelGraphicsBasedOnTime();
    Singleton<BGLevelManager>.Instance.SetPlayerBasedOnTime();

    //Set player & camera position
    Singleton<BGLevelManager>.Instance.Camera2d.HorizontalFollowSmoothness = 0;
    // Zero smoothness with following on both axes makes the camera keep up with the player without
    // easing after the teleport below.
    Singleton<BGLevelManager>.Instance.Camera2d.VerticalFollowSmoothness = 0;
    Singleton<BGLevelManager>.Instance.Camera2d.FollowHorizontal = true;
    Singleton<BGLevelManager>.Instance.Camera2d.FollowVertical = true;
    Helpers.ResetCameraNumericBoundaries(true);

    // Found by name among active objects. If it is missing, the checkpoint, teleport, lighting,
    // re-shown objects and wake-up event are all skipped, but the music and TeleportToNewPosition
    // still run.
    var cutscenetTargetPosition = GameObject.Find("CP_DefaultStartPoint");

    if (cutscenetTargetPosition)
    {
      Helpers.TurnOnAdditiveScene(cutscenetTargetPosition.GetComponent<BGCheckPoint>().AdditiveScenePart);
      cutscenetTargetPosition.GetComponent<BGCheckPoint>().ActivateCheckpoint(true);
      // The player is teleported through the controller, after which the camera is reset and
      // snapped to the same point.
      Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().Teleport(cutscenetTargetPosition.transform.position);
      Singleton<BGLevelManager>.Instance.Camera2d.ResetMovement();
      Helpers.ResetCameraNumericBoundaries(true);
      Singleton<BGLevelManager>.Instance.Camera2d.MoveCameraInstantlyToPosition(cutscenetTargetPosition.transform.position);

      // Switches the lighting to indoor flags, and UpdateColors then applies them.
      Singleton<BGLevelManager>.Instance.DayNightManager.SetIsInHouse(true);
      Singleton<BGLevelManager>.Instance.DayNightManager.SetIsInOutdoor(false);
      Singleton<BGLevelManager>.Instance.DayNightManager.SetIsInCave(false);
      Singleton<BGLevelManager>.Instance.DayNightManager.UpdateColors();

      // Enable objects to let Yui wake up
      EnableObjectsToHide(true);

      // Broadcasts WakeUpAfterDream to any MMEventManager listeners.
      MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.WakeUpAfterDream));
    }

    PersistentSingleton<SoundManager>.Instance.SetMusicState(MusicStateStates.Calm);
    // Runs last so that the dialog, animation and flag setup follow the repositioning.
    TeleportToNewPosition();
  }

  //Teleport player to a new location
  public void TeleportToNewPosition()
  {
    // The bubble follows _YuiDialogPosition until EndCutscene clears IsCutscenePlaying.
    _yuiDialogPosition = PersistentSingleton<HUDController>.Instance.SayDialogBubble.GetComponent<BubbleDialogPosition>();
    _yuiDialogPosition.CutSceneTarget = _YuiDialogPosition;
    _yuiDialogPosition.IsCutscenePlaying = true;

    // The cast throws InvalidCastException if the first player is not a BGCharacter.
    BGCharacter _player = (BGCharacter)Singleton<LevelManager>.Instance.Players[0];
    _player.Face(Character.FacingDirections.Left);
    // WakeUpSleep stays true until WakeUpYuiAnimation clears it and sets WakeUp.
    MMAnimator.UpdateAnimatorBool(_player._animator, "WakeUpSleep", true, _player._animatorParameters);
    _player.GetHairController().DisableHair();

    // GameObject.Find returns only active objects, so a missing or already hidden "Intro" is
    // skipped.
    GameObject newIntroCollider = GameObject.Find("Intro");
    if (newIntroCollider)
    {
      newIntroCollider.SetActive(false);
    }

    // Only the first tagged object is changed, whether it is one of the Kiko intro triggers or one
    // of the wall-jump triggers.
    GameObject[] introTriggers = Helpers.FindObjectsByTag("Kiko_Past_Intro");
    if (introTriggers.Length > 0)
    {
      introTriggers[0].gameObject.SetActive(false);
    }
    GameObject[] wallJumpTutorialTriggers = Helpers.FindObjectsByTag("Kiko_Past_WallJumpTutorial");
    if (wallJumpTutorialTriggers.Length > 0)
    {
      wallJumpTutorialTriggers[0].gameObject.SetActive(true);
    }

    PersistentSingleton<GameManager>.Instance.Flowchart.SetIntegerVariable("HaroDialogStep", 1);
    PersistentSingleton<GameManager>.Instance.Flowchart.SetIntegerVariable("KikoDialogStep", 5);

    // Leaves the dream state in the music, in BGLevelManager and in the flowchart flag together.
    PersistentSingleton<SoundManager>.Instance.SetMusicState("Dream", "dream_off");
    Singleton<BGLevelManager>.Instance.IsDream = false;
    PersistentSingleton<GameManager>.Instance.Flowchart.SetBooleanVariable("IsDream", false);
    // The day-night cycle is resumed only if the manager reference is set.
    if (Singleton<BGLevelManager>.Instance.DayNightManager)
    {
      Singleton<BGLevelManager>.Instance.DayNightManager.ResumeDayNight();
    }

    PersistentSingleton<SoundManager>.Instance.PlayIngameMusic();

  }

  //Wake up Yui
  public void WakeUpYuiAnimation()
  {
    // Unloads the additive scene parts tied to this object before the wake-up animation plays.
    Helpers.TurnOffAdditiveScenes(gameObject);

    BGCharacter _player = (BGCharacter)Singleton<LevelManager>.Instance.Players[0];
    MMAnimator.UpdateAnimatorBool(_player._animator, "WakeUpSleep", false, _player._animatorParameters);
    MMAnimator.UpdateAnimatorBool(_player._animator, "WakeUp", true, _player._animatorParameters);

    // The mother NPC is looked up by the serialized name and is activated only if it is found.
    GameObject _npc = GameObject.Find(MotherObject);
    if (_npc)
    {
      _npc.GetComponent<NPC_Mother>().SetStateActivated();
    }

  }

}
