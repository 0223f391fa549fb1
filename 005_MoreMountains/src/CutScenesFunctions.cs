/*
 * Camera helpers. SetCameraLetterboxEffect tweens the letterbox component on the level manager's
 * UI camera, passing 0.12 and 1.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class CutScenesFunctions : MonoBehaviour
{
    public void SetCameraLetterboxEffect()
    {
        Singleton<BGLevelManager>.Instance.UICamera2d.GetComponent<ProCamera2DLetterbox>().TweenTo(0.12f, 1f);
    }

    public void CameraGlitchEffect()
    {
    }
}
