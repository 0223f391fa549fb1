/*
 * Base class for cutscene scripts that wrap a timeline registered under _cutsceneID. PlayCutscene
 * asks CutScenesManager to play it. StartCutscene and EndCutscene are virtuals that subclasses
 * override and call through base, and their flags pair up: whatever StartCutscene freezes, hides
 * or pauses, EndCutscene restores under the same flag. StopCutscene runs the end steps before
 * stopping the timeline, so stopping early still restores player control.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using Assets.SimpleLocalization;
using UnityEngine.Events;


// This script handles all things and events regarding to cutscene. Do not try to add functionalities and implement things
// here which are only specific for certain cutscene. Just refine this thing if it is supposed to add more reusability power 

public class CutsceneHelper : MonoBehaviour
{

    [SerializeField] protected CutScenesID _cutsceneID;

    [Space(10)]
    [SerializeField] protected bool _useDefaultLetterBoxAtStart;
    [SerializeField] protected bool _freezeAllCharacterAtStart;
    [SerializeField] protected bool _freezeAllShadowsAtStart = true;
    [SerializeField] protected bool _triggersCutsceneAtEnd;
    
    [SerializeField] protected bool _playerCanMove;

    [Space(10)]
    [SerializeField] protected bool _pauseDayNightCycle;


    [Header("Save game")]
    [SerializeField] protected bool _SaveAtCutsceneEnd;
    [Tooltip("if empty the game will be saved using the last checkpoint in use")]
    [SerializeField] protected string _checkpointName;

    [Header("Audio")]
    [SerializeField] protected bool _PlayCutsceneAudioTrackAtStart;
    [SerializeField] protected bool _muteBackgroundMusic;
    [SerializeField] protected string _audioTrackName;
    [SerializeField] protected float _audioStartDelay;

    [Header("Objective")]
    [SerializeField] protected bool _setObjectiveCompleteAtStart;
    [SerializeField] protected string _completeObjectiveID;

    [Space(10)]
    [SerializeField] protected bool _setObjectiveAtTheEnd;
    [SerializeField] protected string _objectiveID;

    [Space(10)]
    [SerializeField] protected UnityEvent EventOnStartCutscene;
    [SerializeField] protected UnityEvent EventOnEndCutscene;

    public virtual void PlayCutscene()
    {
        Singleton<CutScenesManager>.Instance.PlayCutscene(_cutsceneID);
    }

    public virtual void StopCutscene()
    {
        EndCutscene();
        Singleton<CutScenesManager>.Instance.StopCutscene(_cutsceneID);
    }

    public virtual void StartCutscene()
    {
        // The player's time freeze, dash and megastomp abilities are stopped first, so none of
        // them keeps running into the cutscene.
        BGCharacter characterScript = LevelManager.Instance.Players[0];
        
        characterScript.gameObject.GetComponent<BGCharacterTimeFreeze>().StopTimeFreeze();
        characterScript.gameObject.GetComponent<BGCharacterDash>().StopAbility();
        characterScript.gameObject.GetComponent<BGCharacterMegastomp>().StopAbility();
        
        Helpers.SetCutscenesDialogsSettings();

        //Setting if player can move on not depending on selected info.
        if (_playerCanMove == false)
        {
            // With movement locked, the player becomes immune to damage, input switches to
            // cutscene mode and HUD indicators hide. The letterbox and freeze options apply only
            // inside this branch, so they are ignored when _playerCanMove is true.
            LevelManager.Instance.Players[0].gameObject.GetComponent<BGHealth>().DamageDisabled();
            PersistentSingleton<BGInputManager>.Instance.SetCutSceneInputMode();
            PersistentSingleton<HUDController>.Instance.SetIndicatorsVisible(false);
            
            if(_useDefaultLetterBoxAtStart)
                PersistentSingleton<HUDController>.Instance.ShowLetterboxCamera(0.3f, 0.5f);
            
            if(_freezeAllCharacterAtStart)
                Singleton<BGLevelManager>.Instance.FreezeAllCharacters();
            
            if(_freezeAllShadowsAtStart)
                Singleton<BGLevelManager>.Instance.FreezeAllShadows();
        }
        

        if (_pauseDayNightCycle)
            Singleton<BGLevelManager>.Instance.DayNightManager.PauseDayNight();
        
        
        if (_PlayCutsceneAudioTrackAtStart)
            PlayCutsceneAudioTrack(_audioTrackName, _muteBackgroundMusic, _audioStartDelay);

        if (_setObjectiveCompleteAtStart)
            MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.ObjectiveCompleted, _completeObjectiveID, true));

        if (EventOnStartCutscene != null)
            EventOnStartCutscene.Invoke();
    }

    public virtual void EndCutscene()
    {
        // When _triggersCutsceneAtEnd is set, these steps are skipped. Damage stays off, input
        // stays in cutscene mode and characters stay frozen for a following cutscene, whose own
        // EndCutscene is left to undo them.
        if (!_playerCanMove && !_triggersCutsceneAtEnd)
        {
            LevelManager.Instance.Players[0].gameObject.GetComponent<BGHealth>().DamageEnabled();
            
            // Calls ShowLetterboxCamera with 0.01 instead of the 0.3 used at start, with the same
            // 0.5 second argument.
            if(_useDefaultLetterBoxAtStart)
                PersistentSingleton<HUDController>.Instance.ShowLetterboxCamera(0.01f, 0.5f);

            if (_freezeAllCharacterAtStart)
                Singleton<BGLevelManager>.Instance.UnFreezeAllCharacters();
            
            if(_freezeAllShadowsAtStart)
                Singleton<BGLevelManager>.Instance.UnFreezeAllShadows();
            
            PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();
            PersistentSingleton<HUDController>.Instance.SetIndicatorsVisible(true);
        }
        
        // Dialog settings are reset unconditionally, matching SetCutscenesDialogsSettings, which
        // StartCutscene also calls unconditionally.
        Helpers.ResetDialogSettings();

        if (_pauseDayNightCycle)
            Singleton<BGLevelManager>.Instance.DayNightManager.ResumeDayNight();
        
        // Level music restarts whenever _muteBackgroundMusic is set, whether or not the cutscene
        // audio track was played.
        if (_muteBackgroundMusic)
            PersistentSingleton<SoundManager>.Instance.PlayIngameMusic();
        
        if (EventOnEndCutscene != null)
            EventOnEndCutscene.Invoke();
        
        if (_setObjectiveAtTheEnd)
            MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.SetNewObjective, _objectiveID, true));
        
        if (_SaveAtCutsceneEnd)
        {
            // When a checkpoint name is given, that checkpoint is activated before the save.
            // GameObject.Find returns only active objects, so the named checkpoint must be active
            // in the scene at this moment.
            if (_checkpointName != "")
            {
                var checkpoint = GameObject.Find(_checkpointName);
                checkpoint.GetComponent<BGCheckPoint>().ActivateCheckpoint(true);
            }

            SaveLoad.SaveGame(true);
        }
    }


    public virtual void SkipCutscene()
    {
    }



    /// <summary>
    /// Forwards to Helpers.PlaySound. When called from StartCutscene, the mute flag and delay come
    /// from the Audio fields.
    /// </summary>
    public void PlayCutsceneAudioTrack(string sfxName, bool muteBackgroundMusic, float startDelay)
    {
        Helpers.PlaySound(sfxName, this.gameObject, muteBackgroundMusic, startDelay);
    }
    
    public virtual void PlaySound(string sound)
    {
        // Playback is skipped when no SoundManager instance exists.
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound(sound, this.gameObject);

        }
    }
}
