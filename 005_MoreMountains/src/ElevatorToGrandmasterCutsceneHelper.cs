/*
 * Moves the player from the elevator area to the Grandmaster conduit and hands off to the arena
 * transition cutscene. HideYui deactivates the first player's object. PlayNextCutscene first calls
 * TeleportToConduit, which swaps the additive scenes, reactivates the player and places them at
 * the hiding position. It then snaps the camera to the elevator teleport point with no smoothing,
 * and only after that asks CutScenesManager to play the next cutscene. The lifecycle overrides
 * only call the base class.
 */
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




public class ElevatorToGrandmasterCutSceneHelper : CutsceneHelper
{
    [Space]
    [SerializeField] private Transform _elevatorTeleportPosition;
    [SerializeField] private Transform _hideYuiPosition;
    [SerializeField] private string ConduitSfxName;
    [SerializeField] private GameObject _SoundInstigator;

    
    private BubbleDialogPosition _yuiDialogPosition;
    
    public override void PlayCutscene()
    {
        base.PlayCutscene();
        
    }

    public override void EndCutscene()
    {
        base.EndCutscene();
    }

    public override void StartCutscene()
    {
        base.StartCutscene();
    }

    #region Cutscene 2
    /// <summary>
    /// Deactivates the whole player object. TeleportToConduit reactivates it, so call this only
    /// when that call follows.
    /// </summary>
    public  void HideYui()
    {
        LevelManager.Instance.Players[0].gameObject.gameObject.SetActive(false);

    }

    public  void PlayNextCutscene()
    {

        // Runs before the next cutscene is requested, so that cutscene starts with the new scene
        // loaded and the camera already placed.
        TeleportToConduit();
        
        Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.EvelevatorToGrandmasterArenaTransition);
    }


    //Teleport Yui to the Grandmaster Conduit
    public void TeleportToConduit()
    {

        // Turns on the new additive scene before the old one is turned off.
        Helpers.TurnOnAdditiveScene(3);
        Helpers.TurnOffAdditiveScenes(2);
        var player = LevelManager.Instance.Players[0];
        // Reactivates the player here because HideYui may have switched the object off, and it
        // must be active before it is teleported.
        player.gameObject.gameObject.SetActive(true);
        player.gameObject.gameObject.GetComponent<BGCorgiController>().Teleport(_hideYuiPosition.position);
        // The camera goes to the elevator teleport point, not to where the player was just placed.
        BGLevelManager.Instance.Camera2d.MoveCameraInstantlyToPosition(_elevatorTeleportPosition.position);
        // With zero smoothness on both axes the camera follows without easing, so it does not
        // glide back from its old spot.
        BGLevelManager.Instance.Camera2d.HorizontalFollowSmoothness = 0;
        BGLevelManager.Instance.Camera2d.VerticalFollowSmoothness = 0;
        BGLevelManager.Instance.Camera2d.FollowHorizontal = true;
        BGLevelManager.Instance.Camera2d.FollowVertical = true;
        BGLevelManager.Instance.Camera2d.ResetMovement();
        Helpers.ResetCameraNumericBoundaries(true);
        
        
    }
    #endregion
}
