/*
 * Cutscene helper for the family kidnapping. SetCutscene plays a ProCamera2D cinematic, snaps the
 * camera, enables the additive roots whose scene name ends in 4, and fades in. Other steps trigger
 * the time-altar destruction event, hide listed objects, toggle letterboxing, fade the camera and
 * chain to the wall-destroying cutscene. Ending the cutscene broadcasts FamilyKidnapped and then
 * saves.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TormentorKidnapsCutsceneHelper : CutsceneHelper
{
    [SerializeField] private float _fadeTime = 1;
    [SerializeField] private Transform CameraStartPosition;
    [SerializeField] private ProCamera2DCinematics _cameraCinematic;
    [SerializeField] private GameObject[] _gameObjectsToDisable;

    public override void StartCutscene()
    {
        base.StartCutscene();
    }
    
    public override void EndCutscene()
    {
       base.EndCutscene();
       // The event is broadcast before SaveGame, so the save includes any changes that listeners
       // make straight away.
       MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.FamilyKidnapped));
       SaveLoad.SaveGame();
    }

    public void SetCutscene()
    {
        _cameraCinematic.Play();
        BGLevelManager.Instance.Camera2d.MoveCameraInstantlyToPosition(CameraStartPosition.position);
        Helpers.ResetCameraNumericBoundaries();
        for (int i = 0; i < BGLevelManager.Instance.AdditiveSceneRootObjects.Length; i++)
        {
            string sceneName = BGLevelManager.Instance.AdditiveSceneRootObjects[i].scene.name;
            // Only the final character is compared, so a name ending in 14 matches as well as one
            // ending in 4; an empty scene name makes Substring throw.
            string sceneIndex = sceneName.Substring(sceneName.Length-1);
            if (sceneIndex == 4.ToString())
            {
                BGLevelManager.Instance.AdditiveSceneRootObjects[i].SetActive(true);
            }
        }
        FadeIn();
    }

    public void DestroyTimeAltar()
    {
        MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.DestroyTimeAltarInFathersLab));
    }

    public void DisableGameObjects()
    {
        for (int i = 0; i < _gameObjectsToDisable.Length; i++)
        {
            _gameObjectsToDisable[i].SetActive(false);
        }
    }

    public void CallDestroyWallCutscene()
    {
        Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.TormentorDestroysWall);
    }

    public void LetterboxEffect(bool on)
    {
        // Both branches pass 1 as the second argument and differ only in the first: 0.24 when on
        // and 0.01 when off.
        if(on)
            PersistentSingleton<HUDController>.Instance.ShowLetterboxCamera(.24f, 1);
        else
        {
            PersistentSingleton<HUDController>.Instance.ShowLetterboxCamera(.01f, 1);
        }
    }

    public void FadeIn()
    {
        PersistentSingleton<HUDController>.Instance.FadeInCamera(_fadeTime);
    }

    public void FadeOut()
    {
        PersistentSingleton<HUDController>.Instance.FadeOutCamera(_fadeTime);
    }
}
