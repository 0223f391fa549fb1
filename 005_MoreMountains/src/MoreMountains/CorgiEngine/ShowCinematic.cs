/*
 * Starts a camera cinematic, either when a collider tagged PickupTag enters this trigger while
 * PlayOnTrigger is set, or when Play is called. Play fires EventOnStart at once; after
 * DelayAfterEventOnStart seconds a coroutine snaps the camera to SetCameraOnPosition if set. If
 * Cinematics is assigned, the coroutine also sets cutscene input and freezes characters when
 * asked, hides the HUD, turns on the matching additive scene roots, and plays the cinematic.
 * FinishCinematicTrigger turns those scene roots off again and can deactivate this object.
 */
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Events;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
    public class ShowCinematic : MonoBehaviour
    {
        public UnityEvent EventOnStart;
        /// <summary>
        /// Seconds between EventOnStart and the camera and cinematic steps; even the default 0.01
        /// puts those steps in a later frame.
        /// </summary>
        public float DelayAfterEventOnStart = 0.01f;
        public bool DisableAfterUse = true;
        public string PickupTag = "Player";
        public bool FreezePlayerOnCinematicStart = true;
        
        public GameObject SetCameraOnPosition;
        public bool PlayOnTrigger;
        public ProCamera2DCinematics Cinematics;
        public bool TurnOnDifferentScene;
        public int AdditiveSceneNumber;

        public void OnTriggerEnter2D(Collider2D other)
        {
            if (PlayOnTrigger && other.transform.CompareTag(PickupTag))
            {
                Play();
            }
        }

        public void Play()
        {
            if (EventOnStart != null) EventOnStart.Invoke();
            // Each call starts its own coroutine, so two calls run the whole sequence twice.
            StartCoroutine(PlayAfterEvent(DelayAfterEventOnStart));
        }

        private IEnumerator PlayAfterEvent(float delay)
        {
            yield return new WaitForSeconds(delay);

            if (SetCameraOnPosition != null)
            {
                // The camera move happens whether or not Cinematics is assigned.
                BGLevelManager.Instance.Camera2d.MoveCameraInstantlyToPosition((Vector2) SetCameraOnPosition.transform.position);
                Helpers.ResetCameraNumericBoundaries(true);
            }

            // Without Cinematics, no input, freeze, HUD or scene change happens.
            if (Cinematics != null)
            {
                if (FreezePlayerOnCinematicStart)
                {
                    BGInputManager.Instance.SetCutSceneInputMode();
                    BGLevelManager.Instance.FreezeAllCharactersNotYui();
                }

                HUDController.Instance.HideHUD();

                if (TurnOnDifferentScene)
                {
                    for (var i = 0; i < BGLevelManager.Instance.AdditiveSceneRootObjects.Length; i++)
                    {
                        var sceneName = BGLevelManager.Instance.AdditiveSceneRootObjects[i].scene.name;

                        // Matches scene names ending in "_" plus the number: for
                        // AdditiveSceneNumber 3 the last two characters are compared, so
                        // "Forest_3" matches while "Forest_13" yields "13" and does not.
                        if (sceneName.Substring(sceneName.Length - AdditiveSceneNumber.ToString().Length - 1) == "_" + AdditiveSceneNumber)
                        {
                            BGLevelManager.Instance.AdditiveSceneRootObjects[i].SetActive(true);
                        }
                    }
                }

                Helpers.CurrentSceneInfo();

                Cinematics.Play();
            }
        }

        /// <summary>
        /// Reverses only the additive scene activation; HUD, input and frozen characters are not
        /// restored here.
        /// </summary>
        public void FinishCinematicTrigger()
        {
            TurnOffAdditiveScene();

            if (DisableAfterUse)
            {
                // A deactivated GameObject gets no trigger callbacks, so the cinematic cannot
                // start again from its trigger.
                gameObject.SetActive(false);
            }
        }

        public void TurnOffAdditiveScene()
        {
            if (TurnOnDifferentScene)
            {
                for (var i = 0; i < BGLevelManager.Instance.AdditiveSceneRootObjects.Length; i++)
                {
                    var sceneName = BGLevelManager.Instance.AdditiveSceneRootObjects[i].scene.name;

                    if (sceneName.Substring(sceneName.Length - AdditiveSceneNumber.ToString().Length - 1) == "_" + AdditiveSceneNumber)
                    {
                        BGLevelManager.Instance.AdditiveSceneRootObjects[i].SetActive(false);
                    }
                }
            }
        }
    }
}
