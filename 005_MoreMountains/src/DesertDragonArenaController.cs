/*
 * Runs the arena fight from outside the dragon: the start trigger calls SpawnInStage, which places
 * and initializes the dragon and plays the start timeline, and EndCutScene returns input to the
 * player and starts the fight. While _bossFightActive is true, a player death event resets the
 * dragon, the start trigger and the three exit blockades. The blockade start positions are
 * recorded in OnEnable. EndBossFight clears the flag and plays the ending cutscene, and a flag set
 * by CameraShake makes Update shake the camera until StopCameraShake clears it.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Playables;

public class DesertDragonArenaController : Singleton<DesertDragonArenaController>, MMEventListener<CorgiEngineEvent>
{
    #region Serialized references

    [HeaderAttribute("Timelines")]
    [SerializeField]
    private PlayableDirector _timelineStartFight;

    [HeaderAttribute("Anchor Points")]
    [SerializeField]
    private Transform SpawnPointStage1;

    [SerializeField]
    private Transform RetreatPointStage1;

    [SerializeField]
    private Transform GoodbyeDragonPosition;
    
    [Space]    
    [SerializeField]
    private ConstantShakePreset _windBlowConstantCamShakePreset;
    
    [SerializeField]
    private ShakePreset _windBlowCamShakePreset;

    [SerializeField]
    private DesertDragonStartArenaTrigger _DesertDragonStartArenaTrigger;

    [SerializeField]
    private AIDesertDragonArena _DesertDragonArenaWrapper;

    
    [SerializeField]
    private GameObject _exitBlockade1;
    
    [SerializeField]
    private GameObject _exitBlockade2;

    [SerializeField]
    private GameObject _exitBlockade3;

    /// <summary>
    /// Recorded in OnEnable, so Restart puts the blockades back where they stood when this
    /// component was last enabled.
    /// </summary>
    private Vector3 _exitBlockade1StartPosition;
    private Vector3 _exitBlockade2StartPosition;
    private Vector3 _exitBlockade3StartPosition;

    #endregion

    #region Private attirbutes

 
    
    private bool _cameraShake = false;
    
    /// <summary>
    /// Set by EndCutScene and cleared by Restart and EndBossFight; OnMMEvent ignores deaths while
    /// it is false.
    /// </summary>
    private bool _bossFightActive = false;

    #endregion

    private void OnEnable()
    {
        this.MMEventStartListening<CorgiEngineEvent>();
        _exitBlockade1StartPosition = _exitBlockade1.transform.position;
        _exitBlockade2StartPosition = _exitBlockade2.transform.position;
        _exitBlockade3StartPosition = _exitBlockade3.transform.position;
    }

    private void OnDisable()
    {
        this.MMEventStopListening<CorgiEngineEvent>();
    }

    /// <summary>
    /// Starts a new shake with the wind preset on every frame while the flag is set.
    /// </summary>
    public void Update()
    {
        if (_cameraShake)
        {
            ProCamera2DShake.Instance.Shake(_windBlowCamShakePreset);
        }
    }
    
    public void SpawnInStage()
    {
        _DesertDragonArenaWrapper.SetSpawnPosition(SpawnPointStage1.position);
        _DesertDragonArenaWrapper.Initialize();
        _timelineStartFight.Play();
    }

    /// <summary>
    /// Clearing the flag first means further death events do nothing until EndCutScene runs again.
    /// </summary>
    public void Restart()
    {
        _bossFightActive = false;
        _DesertDragonArenaWrapper.Restart();
        _DesertDragonStartArenaTrigger.Restart();
        
        _exitBlockade1.transform.position = _exitBlockade1StartPosition;
        _exitBlockade2.transform.position = _exitBlockade2StartPosition;
        _exitBlockade3.transform.position = _exitBlockade3StartPosition;
    }

    public void CameraShake()
    {
        _cameraShake = true;
    }

    public void StopCameraShake()
    {
        _cameraShake = false;
    }
    
    /// <summary>
    /// Disables player input, hides the HUD indicators and shows the letterbox; EndCutScene undoes
    /// these and then starts the fight.
    /// </summary>
    public void StartCutScene()
    {
        PersistentSingleton<BGInputManager>.Instance.DisablePlayerInput();
        PersistentSingleton<HUDController>.Instance.SetIndicatorsVisible(false);
        PersistentSingleton<HUDController>.Instance.ShowLetterboxCamera(0.3f, 0.5f);
    }

    public void EndCutScene()
    {
        PersistentSingleton<HUDController>.Instance.ShowLetterboxCamera(0.01f, 0.5f);
        PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();
        _DesertDragonArenaWrapper.StartFight();
        _bossFightActive = true;
        PersistentSingleton<HUDController>.Instance.SetIndicatorsVisible(true);
    }

    public virtual void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
    {
        //Reestarts the whole boss fight if this event is triggered
        if (!_bossFightActive)
        {
            return;
        }
        switch (corgiEngineEvent.EventType)
        {
            case CorgiEngineEventTypes.PlayerDeath:
                Restart();
                break;
        }
    }

    public void EndBossFight()
    {
        _bossFightActive = false;
        CutScenesManager.Instance.PlayCutscene(CutScenesID.DesertDragonArenaEnd);
    }
}
