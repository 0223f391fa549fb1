/*
 * Keeps a Fungus say-dialog bubble placed over the first player, or over CutSceneTarget while
 * IsCutscenePlaying is set. While the dialog waits for input, it stops the dialog shortly after
 * the player starts moving sideways. The position is computed on enable and again at the start of
 * every frame rendered through the scriptable render pipeline. The canvas and bubble rects are
 * static, so every instance shares them and the last one enabled sets them. OnEnable must run
 * before any positioning, because GetScreenPosition and SetPlayerBubblePosition read those static
 * rects.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Fungus;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
    public class BubbleDialogPosition : MonoBehaviour
    {
        public float PlayerXOffset = 0;
        public float PlayerYOffset = 0;
        public bool IsCutscenePlaying = false;
        public GameObject CutSceneTarget;

        /// <summary>
        /// Static, so these rects are shared by all instances; they are filled in OnEnable.
        /// </summary>
        private static RectTransform _canvasRect;
        protected static RectTransform _rectTransform;
        private static Camera m_MainCamera;

        public static Camera MainCamera
        {
            get
            {
                // Unity's object truth test also treats a destroyed camera as missing, so
                // Camera.main is looked up again after the camera is replaced.
                if (!m_MainCamera)
                {
                    m_MainCamera = Camera.main;
                }
                return m_MainCamera;
            }
        }

        public void OnEnable()
        {
            _canvasRect = (RectTransform)GetComponent<Canvas>().rootCanvas.transform;
            _rectTransform = (RectTransform)PersistentSingleton<HUDController>.Instance.SayDialogBubble.transform;
            // Hooked to the render pipeline so the bubble follows the target right before drawing;
            // OnDisable removes the handler so a disabled instance stops moving the bubble.
            RenderPipelineManager.beginFrameRendering += OnBeginFrameRendering;
            SetPlayerBubblePosition();
        }

        protected void OnDisable()
        {
            RenderPipelineManager.beginFrameRendering -= OnBeginFrameRendering;
        }

        protected void Update()
        {
            CheckDialog();
        }

        private void OnBeginFrameRendering(ScriptableRenderContext a_Context, Camera[] a_Cameras) 
        {
            SetPlayerBubblePosition();
        }
        
        public void SetPlayerBubblePosition()
        {
            if (IsCutscenePlaying)
            {
                Vector2 viewPortPosition = GetScreenPosition(CutSceneTarget.transform.position);
                _rectTransform.anchoredPosition = new Vector2(viewPortPosition.x + PlayerXOffset, viewPortPosition.y + PlayerYOffset);
            }
            else if ((Singleton<LevelManager>.Instance != null) && (Singleton<LevelManager>.Instance.Players[0] != null))
            {
                Vector2 viewportPosition = GetScreenPosition(Singleton<LevelManager>.Instance.Players[0].transform.position);
                _rectTransform.anchoredPosition = new Vector2(viewportPosition.x + PlayerXOffset, viewportPosition.y + PlayerYOffset);
            }
        }
        
        protected static Vector2 GetScreenPosition(Vector2 position)
        {
            Vector2 viewportPosition = MainCamera.WorldToViewportPoint(position);
            // Viewport coordinates run from 0 to 1 and are scaled to canvas units. Viewport (0.5,
            // 0.25) on a 1920 by 1080 canvas gives (960, 270).
            return (new Vector2((viewportPosition.x * _canvasRect.sizeDelta.x), (viewportPosition.y * _canvasRect.sizeDelta.y)));
        }

        protected void CheckDialog()
        {
            // Nothing is hidden while the writer is still typing or idle; only a dialog waiting
            // for the player's input can be dismissed by moving.
            if (gameObject.GetComponent<Writer>().IsWaitingForInput == false)
            {
                return;
            }

            // Horizontal speed beyond 0.1 in either direction counts as walking away.
            if ((Singleton<LevelManager>.Instance.Players[0].GetComponent<BGCorgiController>().Speed.x > 0.1f)
            || (Singleton<LevelManager>.Instance.Players[0].GetComponent<BGCorgiController>().Speed.x < -0.1f))
            {
                // The stop is delayed by 0.35 seconds, and this check repeats every frame the
                // condition holds.
                Invoke("HideDialog", 0.35f);
            }
        }

        void HideDialog()
        {
            // Checks that the component and its SayDialog still exist when the delayed call
            // finally runs.
            if (this && (this.gameObject != null) && (gameObject.GetComponent<Fungus.SayDialog>() != null))
            {
                gameObject.GetComponent<Fungus.SayDialog>().Stop();
            }
        }
    }
}
