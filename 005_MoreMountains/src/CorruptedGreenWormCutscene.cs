/*
 * Worm corruption cutscene. On start it runs the shared setup, plays the corrupting sound and
 * starts the camera cinematics; CameraBackToYui stops them to return the camera.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class CorruptedGreenWormCutscene : CutsceneHelper
{
    [SerializeField] private ProCamera2DCinematics _cinematics;

    public override void StartCutscene()
    {
        base.StartCutscene();
        
        Helpers.PlaySound("Shadow_corrupting_worm", this.gameObject);
        _cinematics.Play();
    }

    public override void EndCutscene()
    {
        base.EndCutscene();
    }

    public void CameraBackToYui()
    {
        _cinematics.Stop();
    }
}
