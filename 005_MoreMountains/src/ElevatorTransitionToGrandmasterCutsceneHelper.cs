/*
 * Runs the elevator ride into the Grandmaster arena. StartCutscene calls StartElevator, which
 * points the dialog bubble at the NPC and puts DayNightManager into cave mode at _startDarkness.
 * LightUpRoom then fades CaveDepth toward _lightUpDarkness frame by frame. StartTimeFreezeEffect
 * keeps the particle it starts so that StopTimeFreeze can stop it, and StartBossMusic maps 0 to 2
 * onto the final boss music states. SetScenePostCutscene reads _yuiDialogPosition, which only
 * StartElevator assigns, so it must come after StartElevator. It places the player, raises the end
 * event through SkipCutscene, activates the arena checkpoint and saves.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.Tilemaps;




public class ElevatorTransitionToGrandmasterCutsceneHelper : CutsceneHelper
{
    /// <summary>
    /// Activated only at the end, in SetScenePostCutscene.
    /// </summary>
    [SerializeField] private GrandmasterArenaTrigger _grandmasterArenaTrigger;
    [SerializeField] private GameObject _npc_yui;
    [SerializeField] private Transform _YuiAfterCutscenePosition;
    [SerializeField] private GameObject _SoundInstigator;
    [SerializeField] private GameObject TimeFreezeEffect;
    [SerializeField] private string TimeFreezeStartSfxName;
    [SerializeField] private string TimeFreezeStopSfxName;

    
    [Header("Light")]
    [SerializeField] private float _startDarkness;
    [SerializeField] private float _lightUpDarkness;
    [Space]
    [SerializeField] private float _fadeTime = 1.0f;
    /// <summary>
    /// Fade progress added per second. It must be positive for LightUp_Coroutine to finish: 0.5
    /// gives about two seconds.
    /// </summary>
    [SerializeField] private float fadeSpeed;
    [SerializeField] private float _elvatorSpeed = 1f;
    
    
    private BubbleDialogPosition _yuiDialogPosition;
    /// <summary>
    /// Set by StartTimeFreezeEffect and only read by StopTimeFreeze.
    /// </summary>
    private ParticleSystem _timeFreezeEffectParticle;
    
    public override void PlayCutscene()
    {
        base.PlayCutscene();
        
    }

    public override void StartCutscene()
    {
        base.StartCutscene();
        StartElevator();
    }

    public override void StopCutscene()
    {
        base.StopCutscene();
    }

    public override void EndCutscene()
    {
        base.EndCutscene();
    }
    public override void SkipCutscene()
    {
        base.SkipCutscene();
        
        // Raised after the base skip, so listeners learn that the clocktower meeting is over.
        // SetScenePostCutscene also reaches this through its SkipCutscene call.
        MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.MeetingGrandmasterClocktowerCutsceneEnd));
        
    }

    #region cutscene1

    public void LightUpRoom()
    {
        StartCoroutine(LightUp_Coroutine());
       
    }

    IEnumerator LightUp_Coroutine()
    {
        var lerpAmount = 0f;
        // Example with fadeSpeed 1 at 60 frames per second: lerpAmount rises by about 0.0167 each
        // frame and the loop runs about 60 frames.
        while (lerpAmount < 1)
        {
            BGLevelManager.Instance.DayNightManager.CaveDepth = Mathf.Lerp(_startDarkness, _lightUpDarkness, lerpAmount);
            lerpAmount += Time.deltaTime * fadeSpeed;
            yield return null;
        }
        // The loop's last write was below the target, so the final value is set exactly here.
        BGLevelManager.Instance.DayNightManager.CaveDepth = _lightUpDarkness;
        yield return null;
    }

    public void StartTimeFreezeEffect()
    {
        _timeFreezeEffectParticle = Helpers.PlayParticle(TimeFreezeEffect, _npc_yui, true, false);
        Singleton<TimeFreezeFXController>.Instance.PlayTimeFreezeFX();
        PersistentSingleton<SoundManager>.Instance.PlaySound(TimeFreezeStartSfxName, _SoundInstigator);
    }
    public void StopTimeFreeze()
    {
        // Unity's bool conversion is false if the effect was never started or has been destroyed,
        // so stopping is skipped in those cases.
        if (_timeFreezeEffectParticle)
        {
            // StopEmitting halts new particles, including those of child systems, and lets the
            // ones already alive finish.
            _timeFreezeEffectParticle.Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        Singleton<TimeFreezeFXController>.Instance.StopTimeFreezeFX();
        
        PersistentSingleton<SoundManager>.Instance.PlaySound(TimeFreezeStopSfxName, _SoundInstigator);

    }

    public override void PlaySound(string sound)
    {
        PersistentSingleton<SoundManager>.Instance.PlaySound(sound, _SoundInstigator);
    }

    public void StartBossMusic(int index)
    {
        // Indices outside 0 to 2 leave the current music unchanged. Because of this guard the
        // default switch arm is never reached.
        if (index < 0 || index > 2)
        {
            return;
        }

        var musicState = index switch
        {
            0 => FinalBossMusicState.calm,
            1 => FinalBossMusicState.bridge,
            2 => FinalBossMusicState.boss_fight,
            _ => FinalBossMusicState.calm
        };

        PersistentSingleton<SoundManager>.Instance.SetFinalBossMusic(musicState);
    }
    
    public void StartElevator()
    {
        // Makes the shared dialog bubble follow the NPC during the ride. SetScenePostCutscene
        // clears the flag again.
        _yuiDialogPosition = PersistentSingleton<HUDController>.Instance.SayDialogBubble.GetComponent<BubbleDialogPosition>();
        _yuiDialogPosition.CutSceneTarget = _npc_yui.gameObject;
        _yuiDialogPosition.IsCutscenePlaying = true;
        
        var daynightManager = BGLevelManager.Instance.DayNightManager;
        BGLevelManager.Instance.DayNightManager.SetIsInCave(true);
        BGLevelManager.Instance.DayNightManager.SetIsInHouse(false);
        // Starts from the dark value that LightUp_Coroutine later fades from.
        BGLevelManager.Instance.DayNightManager.CaveDepth = _startDarkness;
        // Applies the cave and depth settings set above.
        BGLevelManager.Instance.DayNightManager.UpdateColors();
    }
    
    public void ChangeSceneLightning()
    {
        var daynightManager = BGLevelManager.Instance.DayNightManager;
        BGLevelManager.Instance.DayNightManager.SetIsInCave(false);
        BGLevelManager.Instance.DayNightManager.SetIsInHouse(false);
        // Leaves cave mode with zero depth, undoing what StartElevator set up.
        BGLevelManager.Instance.DayNightManager.CaveDepth = 0;
        BGLevelManager.Instance.DayNightManager.UpdateColors();
    }

   

    public void SetScenePostCutscene()
    {
        _grandmasterArenaTrigger.gameObject.SetActive(true);

        var yuiGo = LevelManager.Instance.Players[0].gameObject;
        yuiGo.transform.position = _YuiAfterCutscenePosition.position;
        var yui = yuiGo.GetComponent<BGCharacter>();
        // Flips only when the player faces left, so the player always ends up facing right.
        if (!yui.IsFacingRight)
        {
            yui.Flip();
        }
        
        _yuiDialogPosition.IsCutscenePlaying = false;
        
       

        Helpers.ResetCameraNumericBoundaries(true);
        
        SkipCutscene();
        // Activates the checkpoint before saving, so the save includes it.
        GameObject.Find("Checkpoint_GrandmasterArena").GetComponent<BGCheckPoint>().ActivateCheckpoint();
        SaveLoad.SaveGame();
    }
    #endregion
}
