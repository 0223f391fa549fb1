/*
 * Drives the village ceremony cutscene. SetTimeNight moves the player aside, points the dialogue
 * bubble at the young-Yui NPC and snaps the camera. It also puts the day-night manager into a
 * flowing, cave-dark state at _startDarkness. DarkenWithShadows then raises cave darkness toward
 * _shadowsComeDarkness one step per frame. TeleportToNextLevel moves the player to the
 * after-ceremony checkpoint, swaps additive scenes and broadcasts VillageCeremonyCutscene. It then
 * stops time with outdoor lighting, switches the music to Action and sets AfterFestival in the
 * game's Fungus flowchart.
 */
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Playables;
using Fungus;

public class VillageCeremonyCutSceneHelper : CutsceneHelper
{
    [Header("References")]
    [SerializeField] private PlayableDirector _villageCeremonyTimeline;
    [SerializeField] private Transform _cutSceneCameraPosition;
    [SerializeField] private NPC_YuiYoung _npc_yui;
    [SerializeField] private Transform _hideYuiPosition;

    [Header("Camera Shake Presets")]
    [SerializeField] private ShakePreset[] _cameraShakePresets;

    [Header("Darkness fade settings")]
    [SerializeField] private float fadeSpeed = 0.1f;
    [SerializeField] private float _startDarkness = 0.2f;
    [SerializeField] private float _shadowsComeDarkness = .5f;
    
    [Header("Sounds")]
    [SerializeField] private string _crowdCelebratingStartSfxName;
    [SerializeField] private string _crowdCelebratingStopSfxName;

    protected Flowchart Flowchart;
    /// <summary>
    /// Kept across calls and only ever increased, so once it reaches 1 any later DarkenWithShadows
    /// call leaves CaveDepth unchanged.
    /// </summary>
    private float lerpAmount = 0;
    
    private BubbleDialogPosition _yuiDialogPosition;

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
    
    public void CameraShake(int index)
    {
        // An index outside _cameraShakePresets throws IndexOutOfRangeException.
        ProCamera2DShake.Instance.Shake(_cameraShakePresets[index]);
    }
    
    public void SetTimeNight()
    {
        BGLevelManager.Instance.DayNightManager.TurnWeatherOff(BGLevelManager.Instance.DayNightManager.CurrentWeather);

        _yuiDialogPosition = PersistentSingleton<HUDController>.Instance.SayDialogBubble.GetComponent<BubbleDialogPosition>();
        _yuiDialogPosition.CutSceneTarget = _npc_yui.gameObject;
        _yuiDialogPosition.IsCutscenePlaying = true;
        
        // The player's transform is moved straight to _hideYuiPosition, while the dialogue bubble
        // follows the NPC instead.
        LevelManager.Instance.Players[0].gameObject.transform.position = _hideYuiPosition.position;
        BGLevelManager.Instance.Camera2d.MoveCameraInstantlyToPosition(_cutSceneCameraPosition.transform.position);
        
        BGLevelManager.Instance.DayNightManager.IsTimeFlowing = true;
        BGLevelManager.Instance.DayNightManager.SetSpecificTime(1.0f);
        BGLevelManager.Instance.DayNightManager.IsInCave = true;
        BGLevelManager.Instance.DayNightManager.CaveDepth = _startDarkness;
        
        Helpers.PlaySound("Festival_of_light_1", gameObject);
    }

    public void DarkenWithShadows()
    {
        StartCoroutine(Darken_Coroutine());
    }

    IEnumerator Darken_Coroutine()
    {
        while (lerpAmount < 1)
        {
            // The depth is set before the step is added, so the last value written stays below
            // _shadowsComeDarkness; for example, going from 0.2 to 0.5 at lerp 0.5 gives 0.35.
            BGLevelManager.Instance.DayNightManager.CaveDepth = Mathf.Lerp(_startDarkness, _shadowsComeDarkness, lerpAmount);
            lerpAmount += fadeSpeed;
            yield return null;
        }
        yield return null;
    }

    public void MoveYuiToPosition()
    {
       _npc_yui.SetBrainState("CelebratingEnd");
    }
    
    public void TeleportToNextLevel()
    {
        var teleportTransform = GameObject.Find("CP_TeleportAfterCeremony");
        teleportTransform.GetComponent<BGCheckPoint>().ActivateCheckpoint(true);
        LevelManager.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().Teleport(teleportTransform.transform.position);
        BGLevelManager.Instance.Camera2d.MoveCameraInstantlyToPosition(teleportTransform.transform.position);
        Helpers.TurnOnAdditiveScene(teleportTransform.GetComponent<BGCheckPoint>().AdditiveScenePart);
        Helpers.TurnOffAdditiveScenes(1);
        MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.VillageCeremonyCutscene));
        
        BGLevelManager.Instance.DayNightManager.IsTimeFlowing = false;
        BGLevelManager.Instance.DayNightManager.SetSpecificTime(1.0f);
        BGLevelManager.Instance.DayNightManager.IsInCave = false;
        // Sets the full shadow darkness that the ramp approaches but never reaches, although
        // IsInCave is now false.
        BGLevelManager.Instance.DayNightManager.CaveDepth = _shadowsComeDarkness;
        BGLevelManager.Instance.DayNightManager.UpdateColors();
        
        PersistentSingleton<SoundManager>.Instance.SetMusicState(MusicStateStates.Action);

        // The Fungus flowchart may be absent, and the AfterFestival flag is then not recorded.
        if (PersistentSingleton<GameManager>.Instance.Flowchart != null)
        {
            PersistentSingleton<GameManager>.Instance.Flowchart.SetBooleanVariable("AfterFestival", true);
        }
        
        PersistentSingleton<SoundManager>.Instance.PlayIngameMusic();
    }
}
