/*
 * Airship travel cutscene. SetScene starts the camera cinematics and moves the player to a hiding
 * transform. SetNewPosition stops the cinematics, activates the CP_DesertAirshipTravelTarget
 * checkpoint, and teleports the player and camera to it.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;


public class DesertVillageAirshipCutscene : CutsceneHelper
{
    [SerializeField] ProCamera2DCinematics _cinematics;

    [Space(10)]
    [SerializeField] Transform _hideYuiPosition;
    

    public override void PlayCutscene()
    {
        base.PlayCutscene();
    }

    public override void StartCutscene()
    {
        base.StartCutscene();
    }

    public override void EndCutscene()
    {
        base.EndCutscene();
    }

    public override void SkipCutscene()
    {
        base.SkipCutscene();
    }
    
    public override void StopCutscene()
    {
        base.StopCutscene();
    }

    public void SetScene()
    {
        _cinematics.Play();
        // Sets the transform directly, whereas SetNewPosition uses the controller's Teleport.
        LevelManager.Instance.Players[0].gameObject.transform.position = _hideYuiPosition.position;
    }

    public void SetNewPosition()
    {
        _cinematics.Stop();
        GameObject yuiTarget = GameObject.Find("CP_DesertAirshipTravelTarget");
        yuiTarget.GetComponent<BGCheckPoint>().ActivateCheckpoint(true);
        
        // The target is the checkpoint raised by 0.5 on y; for example, a checkpoint at (10, 2, 0)
        // gives (10, 2.5, 0), and the camera jumps to the same point.
        Vector3 targetPos = new Vector3(yuiTarget.transform.position.x, yuiTarget.transform.position.y + 0.5f, yuiTarget.transform.position.z);
        
        LevelManager.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().Teleport(targetPos);
        Singleton<BGLevelManager>.Instance.Camera2d.MoveCameraInstantlyToPosition((targetPos));
    }
}
