/*
 * Extends the shared cutscene flow for the worm boss. When the cutscene ends, it looks up an
 * object named BossFutureWrapper and deactivates it if one is found. SetCutScene places the first
 * player at a marker transform facing left. CameraShake plays one of the configured shake presets
 * by index.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Playables;

public class BossWormCutSceneHelper : CutsceneHelper
{
    [Header("References")]
    [SerializeField] private PlayableDirector _timelineDirector;
    [SerializeField] private Transform _yuiPosition;

    [SerializeField] ProCamera2DCinematics _cameraCinematics;
    
    [Header("Camera Shake Presets")]
    [SerializeField] ShakePreset[] _cameraShakePresets;

    public GameObject[] ObjectsToHide; 

    protected Fungus.Flowchart Flowchart;

    [Space]
    [SerializeField] private float _fadeTime = 1f;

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

        GameObject bossWrapper = (GameObject)Helpers.Find("BossFutureWrapper",typeof(GameObject));

        if (bossWrapper != null)
        {
            bossWrapper.SetActive(false);
        }
    }

    public override void StopCutscene()
    {
        base.StopCutscene();
    }

    public override void SkipCutscene()
    {
        base.SkipCutscene();
    }
    
    /// <summary>
    /// index must be inside _cameraShakePresets; an out-of-range value throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void CameraShake(int index) {
        ProCamera2DShake.Instance.Shake(_cameraShakePresets[index]);
    }

    public void SetCutScene()
    {
        GameObject yui = LevelManager.Instance.Players[0].gameObject;
        BGCharacter yuiScript = yui.GetComponent<BGCharacter>();

        // The character is flipped only when facing right, so it ends up facing left whatever its
        // prior direction.
        if (yuiScript.IsFacingRight)
            yuiScript.Flip();

        yui.transform.position = _yuiPosition.position;
    }

}
