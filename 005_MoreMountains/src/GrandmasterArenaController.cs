/*
 * Coordinates the boss fight in the arena. SpawnInStage places and starts the boss and marks the
 * fight active. While the fight is active, the CorgiEngine event listener restarts the arena when
 * the player dies. EndBossFight sends an unlock event, updates an achievement, plays the outro
 * cutscene and restores the player's time freeze. Restart resets the boss, the entry trigger and
 * each conduit node, and the trigger then arms itself again. Several methods fetch
 * BGCharacterTimeFreeze from LevelManager's first player, so that player and component must exist.
 */
using JALVIBEX.ConsoleManagers.Achievements;
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class GrandmasterArenaController : MonoBehaviour, MMEventListener<CorgiEngineEvent>
{
    [SerializeField] private ConduitNode[] _conduitNodes;

    [Header("Anchor Points")]
    [SerializeField] private Transform SpawnPoint;

    [Space]
    [Header("Camera Shake")]
    [SerializeField] private AIGrandmasterBoss _AIGrandmasterWrapper;
    [SerializeField] private GrandmasterArenaTrigger _grandmasterArenaTrigger;

    private bool _cameraShake;
    private bool _bossFightActive;
    private bool _fightStarted;

    #region EventsListeners

    /// <summary>
    /// Listening follows the enabled state, so a disabled controller receives no player death
    /// events.
    /// </summary>
    private void OnEnable()
    {
        this.MMEventStartListening<CorgiEngineEvent>();
    }

    private void OnDisable()
    {
        this.MMEventStopListening<CorgiEngineEvent>();
    }

    #endregion

    public void DisableTimeFreeze()
    {
        LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacterTimeFreeze>()
            .SetTimeFreezeMalfunctioning(true);
    }

    /// <summary>
    /// The boss position is set before Initialize and StartFight. The player's running time freeze
    /// is stopped, and the ability is then marked as malfunctioning. Among these methods, only
    /// EndBossFight sets it back.
    /// </summary>
    public void SpawnInStage()
    {
        _fightStarted = true;
        _AIGrandmasterWrapper.SetSpawnPosition(SpawnPoint.position);
        _AIGrandmasterWrapper.Initialize();
        _AIGrandmasterWrapper.StartFight();
        _bossFightActive = true;
        LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacterTimeFreeze>().StopTimeFreeze();
        DisableTimeFreeze();
    }

    public void Restart()
    {
        // Clearing both flags first means later PlayerDeath events are ignored until the trigger
        // starts a new fight through SpawnInStage.
        _fightStarted = false;
        _bossFightActive = false;
        _AIGrandmasterWrapper.Restart();
        _grandmasterArenaTrigger.Restart();
        for (int i = 0; i < _conduitNodes.Length; i++)
        {
            _conduitNodes[i].Restart();
        }
    }

    private string _currentBlockName = "";

    /// <summary>
    /// Only PlayerDeath is handled, and only while _bossFightActive is true. Restart clears that
    /// flag, so one death resets the arena once.
    /// </summary>
    public virtual void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
    {
        if (!_bossFightActive)
            return;

        switch (corgiEngineEvent.EventType)
        {
            case CorgiEngineEventTypes.PlayerDeath:
                Restart();
                break;
        }
    }

    public void EndBossFight()
    {
        // The flag is cleared first so that a player death after the boss is beaten no longer
        // resets the arena.
        _bossFightActive = false;
        MMEventManager.TriggerEvent(
            new UnlockablesEvent("CorruptedTimeKeeper", UnlockableEventType.Simple, true, 1));
        MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(
            YesterMorrowAchievements.ANGER_DESPAIR_AND_CORRUPTION, 1);
        Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.GrandmasterArenaOutro);
        LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacterTimeFreeze>()
            .SetTimeFreezeMalfunctioning(false);
    }

    public void MoveNodesToFloatPosition()
    {
        for (int i = 0; i < _conduitNodes.Length; i++)
        {
            _conduitNodes[i].MoveToFloatPosition();
        }
    }

    public void MoveNodesToRestPosition()
    {
        for (int i = 0; i < _conduitNodes.Length; i++)
        {
            _conduitNodes[i].MoveToRestPosition();
        }
    }
}
