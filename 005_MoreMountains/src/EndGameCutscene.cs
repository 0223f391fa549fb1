/*
 * Runs the first part of the end-game cutscene, choosing its music and the father's opening line
 * by whether every artifact was collected. PrepareScene moves the player to a hiding position.
 * StartNextCutscene hands off to the EndGamePart2 cutscene.
 */
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;



public class EndGameCutscene : CutsceneHelper
{
    [SerializeField] private Transform _yuiHidingPosition;
    [SerializeField] private GameObject DialogPosition;
    [SerializeField] private float _sunRiseSpeed = 1f;
    [SerializeField] private float _sunTime = .5f;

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
        // ending_01 plays when all artifacts are collected and ending_02 plays otherwise. Both use
        // the muting and delay settings from the base class.
        if (Singleton<CollectiblesController>.Instance.CheckArtifactsCollected())
        {
            PlayCutsceneAudioTrack("ending_01", muteBackgroundMusic: _muteBackgroundMusic, startDelay: _audioStartDelay);
        }
        else
        {
            PlayCutsceneAudioTrack("ending_02", muteBackgroundMusic: _muteBackgroundMusic, startDelay: _audioStartDelay);
        }


    }

    public override void EndCutscene()
    {
        base.EndCutscene();
    }

    public void PrepareScene()
    {
        LevelManager.Instance.Players[0].gameObject.transform.position = _yuiHidingPosition.position;
    }

    public void StartNextCutscene()
    {
        Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.EndGamePart2);
    }

    public void SetDifferentEndingsDialog()
    {
        if (Singleton<CollectiblesController>.Instance.CheckArtifactsCollected())
        {
            // Both branches place the dialog at the same point; only the dialog key differs.
            Helpers.SetNPCDialogPosition(DialogPosition.transform.position, 0, 64);
            Helpers.ShowFungusDialog("ENDGAME_Father1Happy", false, true);
        }
        else
        {
            Helpers.SetNPCDialogPosition(DialogPosition.transform.position, 0, 64);
            Helpers.ShowFungusDialog("ENDGAME_Father1", false, true);
        }
    }
}
