/*
 * Coordinates the raven boss fight as a singleton that listens for CorgiEngine events.
 * SpawnInStage initializes and starts the boss AI and marks the fight active. While the fight is
 * active, a player death resets both the boss and the arena entry trigger, so the intro can play
 * again. EndBossFight plays the outro cutscene. EndAfterFightCutScene shrinks the letterbox,
 * returns player input and resets the arena. Transition forwards enter or exit to the teleport
 * camera effect.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Playables;

public class IceRavenBossArenaController : Singleton<IceRavenBossArenaController>, MMEventListener<CorgiEngineEvent>
{
    [Header("Timelines")]
    [SerializeField] private PlayableDirector _timelineStartFight;

    [Header("Anchor Points")]
    [SerializeField] private Transform SpawnPointStage1;

    [Header("Camera Shake")]
    [Space]
    [SerializeField] private ShakePreset _ravenCamShakePreset;

    [Header("References")]
    [SerializeField] private IceRavenBossArenaTrigger _RavenArenaTrigger;
    [SerializeField] private AIIceRavenBoss _AIIceRavenBossWrapper;

    private bool _cameraShake;
    private bool _bossFightActive;

    private string _currentBlockName = "";

    private void OnEnable()
    {
        this.MMEventStartListening<CorgiEngineEvent>(); // LA FORMA QUE OYAN LOS EVENTOS POR ONMMEVENT
    }

    private void OnDisable()
    {
        this.MMEventStopListening<CorgiEngineEvent>(); // PARA VOLVER A HACER QUE DEJE DE OIR
    }

    public void SpawnInStage()
    {
        _AIIceRavenBossWrapper.Initialize();

        _bossFightActive = true;

        _AIIceRavenBossWrapper.StartFight();
    }

    public void Restart()
    {
        _bossFightActive = false;

        _AIIceRavenBossWrapper.Restart();
        _RavenArenaTrigger.Restart();
    }

    public virtual void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
    {
        // Events outside an active fight are ignored, so deaths elsewhere in the level do not
        // reset the arena.
        if (!_bossFightActive)
        {
            return;
        }
        
        switch (corgiEngineEvent.EventType)
        {
            case CorgiEngineEventTypes.PlayerDeath:
                // Restart clears the active flag, so later deaths do nothing until SpawnInStage
                // runs again.
                Restart();
                break;
        }
    }

    public void EndBossFight()
    {
        Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.RavenKingArenaOutro);
    }

    public void Transition(bool enter)
    {
        if (enter)
        {
            BGLevelManager.Instance.TeleportFXCamera.TransitionEnter();
        }
        else
        {
            BGLevelManager.Instance.TeleportFXCamera.TransitionExit();
        }      
    }

    public void EndAfterFightCutScene()
    {
        // Tweens the letterbox bars to zero over one second before input comes back.
        BGLevelManager.Instance.UICamera2d.GetComponent<ProCamera2DLetterbox>().TweenTo(0, 1.0f);
        PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();

        _bossFightActive = false;

        Restart();
    }
}
