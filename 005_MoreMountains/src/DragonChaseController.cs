/*
 * Singleton that coordinates the dragon chase stages. A DragonChaseTrigger calls SpawnInStage,
 * which places the chasing and background dragons at that stage's spawn point, activates the stage
 * checkpoint and saves, initializes the dragon and plays an intro timeline. EndCutSceneStartChase
 * later spawns the dragon with the stage recorded then. While enabled it listens for
 * CorgiEngineEvent, and once a stage has spawned, a PlayerDeath event restarts the dragon and
 * re-arms every trigger. Retreat and EndChase only play the stop timeline, EndChase also stopping
 * the boss music.
 */
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Playables;

public class DragonChaseController : Singleton<DragonChaseController>, MMEventListener<CorgiEngineEvent>
{
    
    [Header("Timelines")]
    [SerializeField] PlayableDirector _timelineStartFirstChase;
    [SerializeField] PlayableDirector _timelineStartChase;
    [SerializeField] PlayableDirector _timelineStopChase;

    [Header("Anchor Points")]
    [SerializeField] private Transform RetreatPointStage1;
    [SerializeField] private Transform RetreatPointStage2;
    [SerializeField] private Transform RetreatPointStage3;

    /// <summary>
    /// Targets for both dragons in SpawnInStage.
    /// </summary>
    [SerializeField] private Transform SpawnPointStage1;
    [SerializeField] private Transform SpawnPointStage2;
    [SerializeField] private Transform SpawnPointStage3;
    
    public AIDesertDragonChase DesertDragonChase;

    [Header("Checkpoints")]
    [SerializeField] private string _checkpointStage1;
    [SerializeField] private string _checkpointStage2;
    [SerializeField] private string _checkpointStage3;

    [Header("Background Dragon references")]
    [SerializeField] private GameObject _backgroundDesertDragon;

    /// <summary>
    /// Point of the background dragon that SetBackgroundDragonSpawn lands on the spawn position.
    /// </summary>
    [SerializeField] private GameObject _backgroundDesertDragonOffset;
    
    /// <summary>
    /// Re-armed by Restart so the player can set off a chase again after dying.
    /// </summary>
    [SerializeField] private DragonChaseTrigger[] _DesertDragonChaseTriggers;

    /// <summary>
    /// Recorded by SpawnInStage and handed to the dragon by EndCutSceneStartChase.
    /// </summary>
    private DragonChaseStage _currentStage;
    
    /// <summary>
    /// Set by SpawnInStage and cleared by Restart; PlayerDeath events are ignored while it is
    /// false.
    /// </summary>
    private bool _bossFightActive;
    
    /// <summary>
    /// Listening follows the enabled state, so deaths while this component is disabled are not
    /// handled.
    /// </summary>
    private void OnEnable()
    {
        this.MMEventStartListening<CorgiEngineEvent>();
    }

    private void OnDisable()
    {
        this.MMEventStopListening<CorgiEngineEvent>();
    }
  
    /// <summary>
    /// The cases differ only in spawn point, checkpoint and timeline: stage1 plays
    /// _timelineStartFirstChase, stages 2 and 3 share _timelineStartChase. Both dragons are
    /// positioned and the game saved before Initialize activates the chasing dragon.
    /// </summary>
    public void SpawnInStage(DragonChaseStage stage)
    {
        switch (stage)
        {
            case DragonChaseStage.stage1:
                DesertDragonChase.SetSpawnPosition(SpawnPointStage1.position);
                SetBackgroundDragonSpawn(SpawnPointStage1.position);
                SaveGameInCheckpointBeforeChase(_checkpointStage1);
                DesertDragonChase.Initialize();
                _timelineStartFirstChase.Play();
                _currentStage = DragonChaseStage.stage1;
                break;
            case DragonChaseStage.stage2:
                DesertDragonChase.SetSpawnPosition(SpawnPointStage2.position);
                SetBackgroundDragonSpawn(SpawnPointStage2.position);
                SaveGameInCheckpointBeforeChase(_checkpointStage2);
                DesertDragonChase.Initialize();
                _timelineStartChase.Play();
                _currentStage = DragonChaseStage.stage2;
                break;
            case DragonChaseStage.stage3:
                DesertDragonChase.SetSpawnPosition(SpawnPointStage3.position);
                SetBackgroundDragonSpawn(SpawnPointStage3.position);
                SaveGameInCheckpointBeforeChase(_checkpointStage3);
                DesertDragonChase.Initialize();
                _timelineStartChase.Play();
                _currentStage = DragonChaseStage.stage3;
                break;
            default:
                break;
        }

        _bossFightActive = true;
    }
    
    /// <summary>
    /// Moves the stop timeline's object to the stage's retreat point before playing it; an unlisted
    /// stage plays nothing.
    /// </summary>
    public void Retreat(DragonChaseStage stage)
    {
        switch (stage)
        {
            case DragonChaseStage.stage1:
                _timelineStopChase.gameObject.transform.position = RetreatPointStage1.position;
                _timelineStopChase.Play();
                break;
            case DragonChaseStage.stage2:
                _timelineStopChase.gameObject.transform.position = RetreatPointStage2.position;
                _timelineStopChase.Play();
                break;
            case DragonChaseStage.stage3:
                _timelineStopChase.gameObject.transform.position = RetreatPointStage3.position;
                _timelineStopChase.Play();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays the stop timeline wherever its object last stood; AIDesertDragonChase.EndChase calls
    /// this after disabling itself.
    /// </summary>
    public void EndChase()
    {
        _timelineStopChase.Play();
        SoundManager.Instance.StopBossMusic();
    }
    
    public void EndCutSceneStartChase()
    {
        DesertDragonChase.Spawn(_currentStage);
    }
    
    /// <summary>
    /// A missing object or a missing BGCheckPoint makes this throw a NullReferenceException before
    /// the save runs.
    /// </summary>
    private void SaveGameInCheckpointBeforeChase(string checkpointName)
    {
        GameObject.Find(checkpointName).GetComponent<BGCheckPoint>().ActivateCheckpoint(true);
        SaveLoad.SaveGame(true);
    }

    /// <summary>
    /// Same offset maths as AIDesertDragonChase.SetSpawnPosition, applied to the background dragon
    /// and keeping its z.
    /// </summary>
    private void SetBackgroundDragonSpawn(Vector3 spawnPosition)
    {
        Vector3 offset = _backgroundDesertDragonOffset.transform.position - _backgroundDesertDragon.transform.position;
        
        Vector3 desiredPosition = spawnPosition - offset;
        desiredPosition.z = _backgroundDesertDragon.transform.position.z;
        _backgroundDesertDragon.transform.position = desiredPosition;
    }

    /// <summary>
    /// Clearing _bossFightActive first makes further deaths ignored until a trigger spawns a stage
    /// again; the dragon's own Restart returns early when its chase is not active.
    /// </summary>
    private void Restart()
    {
        _bossFightActive = false;
        
        DesertDragonChase.Restart();
        foreach (DragonChaseTrigger DesertDragonChaseTrigger in _DesertDragonChaseTriggers)
        {
            DesertDragonChaseTrigger.Restart();
        }
    }
    
    public virtual void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
    {
        //Only if the boss fight actually started, restart 
        if (!_bossFightActive) return;
     
        // Only PlayerDeath is handled; other event types fall through.
        switch (corgiEngineEvent.EventType)
        {
            case CorgiEngineEventTypes.PlayerDeath:
                Restart();
                break;
        }
    }
}
