/*
 * Cutscene helper for the statue time-travel scene. Its lifecycle overrides pass straight to
 * CutsceneHelper. Its other public steps each do one thing: shake the camera with a preset, light
 * the statue and release the stone markers and hand platform, place the player, toggle the
 * statue's path movement, switch the music to Calm, or broadcast FirstTimeTravel.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class StatueTimeTravelCutsceneHelper : CutsceneHelper
{
    [Header("References")]
    [SerializeField] private StatueTimePortal _statueTimePortal;
    [SerializeField] private GameObject _StatueLight;
    [SerializeField] private BGPlatformPathMovement _platformPathMovement;
    /// <summary>
    /// In this class, movement for each marker is authorized only by TurnOnLights.
    /// </summary>
    [SerializeField] private BGPathMovement[] _stoneMarkers;
    [SerializeField] private Transform _yuiPosition;
    [SerializeField] private BGPathMovement _statuePathMovement;
    [Header("Camera Shake Presets")]
    [SerializeField] private ShakePreset[] _cameraShakePresets;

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
        ProCamera2DShake.Instance.Shake(_cameraShakePresets[index]);
    }

    public void TurnOnLights()
    {
        _statueTimePortal.TurnLightOn(_StatueLight);
        for (int i = 0; i < _stoneMarkers.Length; i++)
        {
            _stoneMarkers[i].AuthorizeMovement();
        }
    }
    
    public void SetSceneAfterTimeTravel()
    {
        var yui = LevelManager.Instance.Players[0].gameObject;
        var yuiChar = yui.GetComponent<BGCharacter>();

        // The position is written to the transform directly, not through
        // BGCorgiController.Teleport as the other helpers do.
        yui.transform.position = _yuiPosition.position;
    }

    public void InvokeActivationGameEvent()
    {
        MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.FirstTimeTravel));
    }

    public void SetPathMovementEnabled(bool enabled)
    {
        // Toggles the component's enabled flag, which turns its Unity update callbacks on or off.
        _statuePathMovement.enabled = enabled;
    }
    
    public void EnableHandsMovement()
    {
        _platformPathMovement.AuthorizeMovement();
    }

    public void ChangeMusic()
    {
        PersistentSingleton<SoundManager>.Instance.SetMusicState(MusicStateStates.Calm);
    }
}
