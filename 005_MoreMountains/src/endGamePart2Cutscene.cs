/*
 * Plays the second part of the ending: a happy or tragic pair of timelines chosen by whether all
 * artifacts are collected, a move to the outside scene, a sunrise and then the credits.
 * PlayEndingPart2 assigns _yuiDialogPosition and points the bubble at the matching NPC.
 * EndCutscene reads that field, so it must run after PlayEndingPart2. SunShiningAgain switches the
 * level to the past, refreshes background, clouds, colors and post-processing, and then starts
 * SunRise_Coroutine. EndCutscene does not call the base implementation.
 */
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;


public class EndGamePart2Cutscene : CutsceneHelper
{
    /// <summary>
    /// Sunrise progress per second: 1 takes about one second after the two-second wait.
    /// </summary>
    [SerializeField] private float _sunRiseSpeed = 1f;
    /// <summary>
    /// The time of day where the sunrise ends.
    /// </summary>
    [SerializeField] private float _sunTime = .5f;
    [SerializeField] private PlayableDirector TragicEndingPart1;
    [SerializeField] private PlayableDirector HappyEndingPart1;
    [SerializeField] private PlayableDirector TragicEndingPart2;
    [SerializeField] private PlayableDirector HappyEndingPart2;
    [SerializeField] private GameObject _npc_yuiHappy;
    [SerializeField] private GameObject _npc_yuiTragic;

    private BubbleDialogPosition _yuiDialogPosition;
    
    public override void PlayCutscene()
    {
        base.PlayCutscene();
    }

    public override void StopCutscene()
    {
        base.StopCutscene();
    }

    public override void StartCutscene()
    {
        base.StartCutscene();
    }

    public override void EndCutscene()
    {
      // Releases the dialog bubble that PlayEndingPart2 attached to an NPC.
      _yuiDialogPosition.IsCutscenePlaying = false;
      Helpers.ResetDialogSettings();

            //Change the dialog back to normal visual mode
            PersistentSingleton<HUDController>.Instance.ShowLetterboxCamera(0.01f, 0.1f);
            
            PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput(); //Enable the player to move right after the cutscene
        
            // The credits menu opens as the last step of the ending.
            Singleton<CreditsController>.Instance.OpenCreditsMenu();
    }

    public void ChangeToOutsideScene()
    {
     // Turns on the outside scene before turning off the current one, then resets the camera to
     // unsmoothed follow.
     Helpers.TurnOnAdditiveScene(4);
        Helpers.TurnOffAdditiveScenes(3);
        BGLevelManager.Instance.Camera2d.HorizontalFollowSmoothness = 0;
        BGLevelManager.Instance.Camera2d.VerticalFollowSmoothness = 0;
        BGLevelManager.Instance.Camera2d.FollowHorizontal = true;
        BGLevelManager.Instance.Camera2d.FollowVertical = true;
        BGLevelManager.Instance.Camera2d.ResetMovement();
        Helpers.ResetCameraNumericBoundaries(true);
       
    }

    public void SunShiningAgain()
    {
        // IsFuture is set first; the background, clouds, colors and post-processing are refreshed
        // after it.
        BGLevelManager.Instance.IsFuture = false;
        BGLevelManager.Instance.DayNightManager.ForceBackgroundChange(false);
        BGLevelManager.Instance.DayNightManager.CloudsManagerPast.GetComponent<CloudsManager>().SpawnCloudsOnVisibleRandomPosition();
        BGLevelManager.Instance.DayNightManager.UpdateColors();
        BGLevelManager.Instance.ChangePostProcessing();
        // Time flow is stopped so that only SunRise_Coroutine moves the time of day.
        BGLevelManager.Instance.DayNightManager.IsTimeFlowing = false;
        
        StartCoroutine(SunRise_Coroutine());
    }

    public void PlayEndingPart1()
    {
        // The tragic timeline plays when any artifact is missing, and the happy one otherwise.
        if (!Singleton<CollectiblesController>.Instance.CheckArtifactsCollected())
        {
        TragicEndingPart1.Play();
        }
        else
        {
        HappyEndingPart1.Play();
        }
    }

    public void PlayEndingPart2()
    {
        
        // Stored for EndCutscene, which clears the cutscene flag on the same component.
        _yuiDialogPosition = PersistentSingleton<HUDController>.Instance.SayDialogBubble.GetComponent<BubbleDialogPosition>();
        if (!Singleton<CollectiblesController>.Instance.CheckArtifactsCollected())
        {
            _yuiDialogPosition.CutSceneTarget = _npc_yuiTragic.gameObject;
            _yuiDialogPosition.IsCutscenePlaying = true;
            TragicEndingPart2.Play();
        }
        else
        {
            _yuiDialogPosition.CutSceneTarget = _npc_yuiHappy.gameObject;
            _yuiDialogPosition.IsCutscenePlaying = true;
            
            HappyEndingPart2.Play();
        }
    }
    

    /// <summary>
    /// Holds the time at 0.05 for two seconds, then lerps it up to _sunTime. With _sunTime 0.5 and
    /// speed 1, after half a second the time is 0.05 + 0.45 × 0.5 = 0.275.
    /// </summary>
    IEnumerator SunRise_Coroutine()
    {
        float t = 0;
        BGLevelManager.Instance.DayNightManager.SetSpecificTime(0.05f);

        yield return new WaitForSeconds(2f);
        // The loop uses <= 1, so it also runs when t is exactly 1.
        while (t <= 1)
        {
            float sunValue = Mathf.Lerp(0.05f, _sunTime, t );
            BGLevelManager.Instance.DayNightManager.SetSpecificTime(sunValue);
            t += Time.deltaTime * _sunRiseSpeed;
            yield return null;
        }
        
        // The last loop step may stop short of the target, so the final time is set exactly here
        // and time flow is kept off.
        BGLevelManager.Instance.DayNightManager.SetSpecificTime(_sunTime);
        BGLevelManager.Instance.DayNightManager.IsTimeFlowing = false;
        yield return null;
    }

    
}
