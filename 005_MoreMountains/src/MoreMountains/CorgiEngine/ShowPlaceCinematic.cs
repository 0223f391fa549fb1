/*
 * Shows a place and then returns the camera. Play can freeze characters and block input, hides the
 * HUD and shows letterbox bars; a coroutine then fades out, moves the camera to PlaceTransform,
 * fades in, fires EventOnPlace, waits ShowPlaceTime, fades out, moves the camera back, fades in
 * and shows the HUD. The camera's position and update type are saved before the move and restored
 * after it, CameraUpdateType holding the type in between. Unfreezing and input re-enabling follow
 * their own end flags, not the start ones.
 */
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    public class ShowPlaceCinematic : MonoBehaviour
    {
        public Transform PlaceTransform;
        public float FadeInTime = 0.50f;
        public float FadeOutTime = 0.50f;
        public float ShowPlaceTime = 2.00f;
        
        [Space]
        public UnityEvent EventOnPlace;
        [Space]
        public bool FreezeCharacters = false;
        /// <summary>
        /// Start and end flags are not linked: setting FreezeCharacters while
        /// UnFreezeCharactersOnEnd stays false keeps characters frozen after the sequence.
        /// </summary>
        public bool DisableInputDetection = true;
        public bool UnFreezeCharactersOnEnd = false;
        public bool EnableInputDetectionOnEnd = true;
        
        [ReadOnly] public UpdateType CameraUpdateType;

        public void Play()
        {
            if (FreezeCharacters)
            {
                BGLevelManager.Instance.FreezeAllCharacters();
            }
            
            if (DisableInputDetection)
            {
                BGInputManager.Instance.DisablePlayerInput();
                // Input is switched off in both the game's input manager and the engine's
                // InputManager, and both are switched back on at the end.
                InputManager.Instance.InputDetectionActive = false;
            }

            HUDController.Instance.HideHUD();
            HUDController.Instance.ShowLetterboxCamera(.30f, .5f);
            StartCoroutine(PlayAfterEvent(0.5f));
        }

        /// <summary>
        /// With the defaults the sequence lasts 0.5 + 0.5 + 0.02 + 0.5 + 2 + 0.5 + 0.02 + 0.5 =
        /// 4.54 seconds from Play.
        /// </summary>
        private IEnumerator PlayAfterEvent(float delay)
        {
            yield return new WaitForSeconds(delay);
            
            HUDController.Instance.FadeOutCamera(FadeOutTime);
            
            // Each fade is followed by a wait of the same length, so the camera moves only once
            // the screen has faded out.
            yield return new WaitForSeconds(FadeOutTime);

            // Saved before the move so the camera can be put back here at the end.
            var previousCameraPos = (Vector2) BGLevelManager.Instance.Camera2d.gameObject.transform.position;
            BGLevelManager.Instance.Camera2d.MoveCameraInstantlyToPosition((Vector2) PlaceTransform.position);
            CameraUpdateType = BGLevelManager.Instance.Camera2d.UpdateType;
            // Manual updates while parked on the place; the saved type is restored after the
            // return move.
            BGLevelManager.Instance.Camera2d.UpdateType = UpdateType.ManualUpdate;
            Helpers.ResetCameraNumericBoundaries(true);

            yield return new WaitForSeconds(0.02f);
            
            HUDController.Instance.FadeInCamera(FadeInTime);
            
            yield return new WaitForSeconds(FadeInTime);
            
            // Fires only once the camera is on the place and the fade-in has finished.
            if (EventOnPlace != null) EventOnPlace.Invoke();

            yield return new WaitForSeconds(ShowPlaceTime);
            
            HUDController.Instance.FadeOutCamera(FadeOutTime);
            
            yield return new WaitForSeconds(FadeOutTime);

            BGLevelManager.Instance.Camera2d.MoveCameraInstantlyToPosition(previousCameraPos);
            Helpers.ResetCameraNumericBoundaries(true);
            BGLevelManager.Instance.Camera2d.UpdateType = CameraUpdateType;

            yield return new WaitForSeconds(0.02f);
            
            HUDController.Instance.FadeInCamera(FadeInTime);

            yield return new WaitForSeconds(FadeInTime);

            HUDController.Instance.ShowHUD();
            HUDController.Instance.ShowLetterboxCamera(.01f, .5f);

            if (UnFreezeCharactersOnEnd)
            {
                BGLevelManager.Instance.UnFreezeAllCharacters();
            }
            
            if (EnableInputDetectionOnEnd)
            {
                BGInputManager.Instance.EnablePlayerInput();
                InputManager.Instance.InputDetectionActive = true;
            }
        }
    }
}
