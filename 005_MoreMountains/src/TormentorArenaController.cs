/*
 * Coordinates the arena around the boss. Triggers call SpawnInStage or SetArenaBeforeFight, and
 * this component starts the boss and listens for CorgiEngine events while enabled. On a player
 * death during an active fight it clears its flags and, after 0.5 seconds, restarts and
 * repositions the boss and resets the prisoner, both triggers and the lanterns. It also fades the
 * darkness after the fight, swaps the camera boundaries and plays teleport transitions.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections;
using UnityEngine;

public class TormentorArenaController : MonoBehaviour, MMEventListener<CorgiEngineEvent>
{
    [Header("References")]
    [SerializeField] private AITormentorBoss _AITormentorWrapper;
    [SerializeField] private TormentorArenaDarknessTrigger _darknessTrigger;
    [SerializeField] private TormentorArenaTrigger _tormentorArenaTrigger;
    [SerializeField] private TormentorArenaLantern[] _lanterns;
    [SerializeField] private GameObject _NPC_Mother_Prisoner;
    [SerializeField] private GameObject _beforeFightCameraBoundaries;
    [SerializeField] private GameObject _afterFightCameraBoundaries;
    [SerializeField] private Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTriggerBoundaries _afterFightTriggerBoundaries;

    [Header("Anchor Points")]
    [SerializeField] private Transform SpawnPoint;
    [SerializeField] private Transform RestartPosition;

    [Header("Settings")]
    [SerializeField] private float _removeDarknessTime = 1f;
    [SerializeField] private float _caveDepthAfterFight = .5f;

    private bool _bossFightActive;
    private bool _fightStarted;


    private void OnEnable()
    {
        this.MMEventStartListening<CorgiEngineEvent>();
    }

    private void OnDisable()
    {
        this.MMEventStopListening<CorgiEngineEvent>();
    }

    /// <summary>
    /// Places the boss at SpawnPoint before Initialize and StartFight. StartFight below keeps the
    /// boss where it is.
    /// </summary>
    public void SpawnInStage()
    {
        _fightStarted = true;
        _AITormentorWrapper.SetSpawnPosition(SpawnPoint.position);
        _AITormentorWrapper.Initialize();
        _AITormentorWrapper.StartFight();
        _bossFightActive = true;
    }

    public void StartFight()
    {
        _fightStarted = true;
        _AITormentorWrapper.Initialize();
        _AITormentorWrapper.StartFight();
        _bossFightActive = true;
    }

    public void Restart()
    {
        // The flags are cleared at once, so further death events are ignored during the 0.5 second
        // wait.
        _fightStarted = false;
        _bossFightActive = false;
        StartCoroutine(Restart_Coroutine());
    }

    IEnumerator Restart_Coroutine()
    {
        yield return new WaitForSeconds(.5f);
        // The boss restarts before it is repositioned. The prisoner, the darkness and arena triggers
        // and the lanterns are then reset for another attempt.
        _AITormentorWrapper.Restart();
        _AITormentorWrapper.SetSpawnPosition(RestartPosition.position);
        _NPC_Mother_Prisoner.SetActive(true);
        _darknessTrigger.Restart();
        _tormentorArenaTrigger.Restart();

        for (int i = 0; i < _lanterns.Length; i++) 
        {
            Debug.Log("TURN OFF LANTERN " + _lanterns[i].gameObject.name);
            _lanterns[i].LanternOff();
        }
    }

    public virtual void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
    {
        // While no fight is active, every event is ignored. During a fight only PlayerDeath is
        // acted on.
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

    [ContextMenu("DarknessAfterFight")]
    public void SetArenaAfterFight()
    {
        // Marks the level as in a cave, then fades the depth to _caveDepthAfterFight.
        Singleton<BGLevelManager>.Instance.DayNightManager.IsInCave = true;
        StartCoroutine(removeDarkness_Coroutine());
    }

    public void SetBoundariesAfterFight()
    {
        StartCoroutine(SetBoundariesAfterFight_Coroutine());
    }

    IEnumerator SetBoundariesAfterFight_Coroutine()
    {
        // The old boundaries are turned off and the new ones on before the 0.2 second wait. After
        // the wait, the new trigger boundaries are forced to apply.
        _beforeFightCameraBoundaries.SetActive(false);
        _afterFightCameraBoundaries.SetActive(true);
        yield return new WaitForSeconds(.2f);
        _afterFightTriggerBoundaries.ForceTriggerBoundaries();
    }


    IEnumerator removeDarkness_Coroutine()
    {
        DayNight dayNightManager = Singleton<BGLevelManager>.Instance.DayNightManager;
        float currentCaveDepth = dayNightManager.CaveDepth;
        float t = 0;
        while(t < 1)
        {
            // t grows by deltaTime / _removeDarknessTime, so with the default 1 the loop lasts
            // about one second. A time of 0 makes t infinite, and the loop ends after one frame.
            t += Time.deltaTime / _removeDarknessTime;
            // Each frame eases from the current depth, not the starting one, toward the target.
            // The depth closes in faster than a plain SmoothStep between two fixed ends.
            dayNightManager.CaveDepth = Mathf.SmoothStep(dayNightManager.CaveDepth, _caveDepthAfterFight, t);
            yield return null;
        }
        // Sets the exact target value after the loop.
        dayNightManager.CaveDepth = _caveDepthAfterFight;
    }

    [ContextMenu("DarknessBeforeFight")]
    public void SetArenaBeforeFight()
    {
        DayNight dayNightManager = Singleton<BGLevelManager>.Instance.DayNightManager;
        dayNightManager.IsInCave = true;
        // A depth of 1 gives full darkness before the fight.
        dayNightManager.CaveDepth = 1;
    }

    public void Transition(bool enter)
    {
        if (enter)
        {
            Singleton<BGLevelManager>.Instance.TeleportFXCamera.TransitionEnter();
        }
        else
        {
            Singleton<BGLevelManager>.Instance.TeleportFXCamera.TransitionExit();
        }
    }
}
