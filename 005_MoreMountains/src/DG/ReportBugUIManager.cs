/*
 * Runs the bug report window. Opening it pauses time, switches input to the UI controller map and
 * the standard event system, captures a screenshot, and shows the window one frame later. Each
 * screenshot fills the first empty RawImage slot, and a slot can be drawn on with the painter,
 * whose _OnDisable event copies the edited texture back to the slot chosen by OpenPainter.
 * ReportIssue sends the filled slots' textures, the form text and the dropdown caption to
 * UsageExample.Instance. Closing reverses the open steps and empties every slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Util;
using MoreMountains.Tools;
using UnityEngine.EventSystems;
using TMPro;
using Doozy.Engine.UI.Base;
using Doozy.Engine.UI;
using Doozy.Engine.UI.Input;

namespace DG
{
    public class ReportBugUIManager : DG.Util.Singleton<ReportBugUIManager>
    {
        //UI object
        [Header("UI objects")]
        public Canvas canvas;
        [SerializeField] private GameObject DefaultSelectedElement;
        [SerializeField] TMP_InputField _inputTitle;
        [SerializeField] TMP_InputField _inputDescription;
        [SerializeField] private GameObject _inProgressPanel;
        [SerializeField] private GameObject _successPanel;
        [SerializeField] private GameObject _fillInFormMessage;
        [SerializeField] private GameObject _errorMessage;
        public Dropdown reportOptionsDropDown;

        [Header("Screen shots")]
        public List<RawImage> screenshotSlots;

        [SerializeField] private Color _defaultScreenShotColor;

        [Space]
        [Header("References")]
        public Painter painter;
        public GameObject BugReportWindow;

        [SerializeField]
        private GameObject _rewiredEventSystem;

        [SerializeField]
        private GameObject _defaultEventsSytem;

        public bool pauseGameOnActive = true;
        /// <summary>
        /// Records whether TogglePauseGame last set timeScale to 0. Because the method flips this
        /// value rather than setting it, opens and closes must pair up, and the IsOpen guards in
        /// OpenBugReportTool and CloseBugReportTool enforce that.
        /// </summary>
        private bool paused;

        private GameObject _previouslySelectedUIItem;

        /// <summary>
        /// Holds the slot last passed to OpenPainter; UpdateUITexture writes the painter's texture
        /// back into this slot.
        /// </summary>
        private int _screenshotIndex;



        //properties
        public bool IsOpen { get; private set; }

        //methods
        private void Start()
        {
            //This code needs to initialize after the report options. So call it here instead
            if (UsageExample.Instance != null)
            {
                // AddOptions appends, so any entries the dropdown already has in the scene come
                // before the report types.
                reportOptionsDropDown.AddOptions(UsageExample.Instance.reportTypes);
            }

            // Each _OnDisable raised by the painter copies its baseTex into the slot at
            // _screenshotIndex.
            painter._OnDisable += UpdateUITexture;
        }

        public void ReportIssue()
        {
            if (UsageExample.Instance != null)
            {
                // Only filled slots are sent, in slot order. For example, with four slots and
                // screenshots in 0 and 2, two textures go out.
                List<RawImage> takenScreenshots = screenshotSlots.FindAll(ri => ri.texture != null);

                List<Texture2D> takenTextures = new List<Texture2D>();
                foreach (RawImage image in takenScreenshots)
                {
                    // Every slot texture must be a Texture2D here, because this cast throws for
                    // any other Texture type.
                    takenTextures.Add((Texture2D)image.texture);
                }

                // The report type sent is the dropdown's visible caption text, not its option
                // index.
                UsageExample.Instance.SendReport(_inputTitle.text, _inputDescription.text, reportOptionsDropDown.captionText.text, takenTextures);

            }
        }

        public void TakeScreenshotButton()
        {
            StartCoroutine(TakeScreenshotRoutine());
        }

        public IEnumerator TakeScreenshotRoutine()
        {
            // When every slot already holds a texture, no capture happens and the canvas stays
            // enabled.
            int index = screenshotSlots.FindIndex(ri => ri.texture == null);

            if(index < 0)
            {
                yield break;
            }

            // The canvas is hidden until the end of the frame so that its UI is not in the
            // captured image. It is shown again right after the capture.
            canvas.enabled = false;
            yield return new WaitForEndOfFrame();

            screenshotSlots[index].texture = ScreenshotTool.TakeScreenshot();
            // The slot is tinted white so the screenshot shows in its own colours;
            // RemoveScreenshot restores the default tint.
            screenshotSlots[index].color = Color.white;
            canvas.enabled = true;
        }

        public void OpenPainter(int screenshotIndex)
        {
            _screenshotIndex = screenshotIndex;
            // For an empty slot the painter is left unchanged, but _screenshotIndex is still
            // updated to that slot.
            if(screenshotSlots[screenshotIndex].texture != null)
            {
                painter.enabled = true;
                painter.baseTex = (Texture2D)screenshotSlots[screenshotIndex].texture;
            }
        }

        public void ClosePainter()
        {
            painter.enabled = false;
        }

        public void UpdateUITexture()
        {//When the bake texture function is called then the source will be set to the renderTexture again
            screenshotSlots[_screenshotIndex].texture = painter.baseTex;
        }

        public void OpenBugReportTool()
        {

            // This guard stops a second open from flipping the pause state again.
            if(IsOpen)
            {
                return;
            }

            if(EventSystem.current && EventSystem.current.currentInputModule)
            {
                Debug.Log("I have some event system");
                EventSystem.current.currentInputModule.input.imeCompositionMode = IMECompositionMode.On;
            }
            else
            {
                Debug.Log("Event system null");
            }


            BGInputManager.Instance.ChangeControllerMap(ControllerMaps.UI, true);


            //reset text
            _inputTitle.text = "";
            _inputDescription.text = "";

            //Disable back button
            BackButton.Disable();

            //save history
            _previouslySelectedUIItem = UIComponentBase<UIView>.UnityEventSystem.currentSelectedGameObject;

            // Hides status panels that may still be showing from an earlier report.
            _inProgressPanel.SetActive(false);
            _successPanel.SetActive(false);

            // IsOpen becomes true now, even though the window itself only appears after the end of
            // the frame.
            IsOpen = true;

            // The capture routine is started before OpenWindow_Coroutine, which activates the
            // window.
            TakeScreenshotButton();
            TogglePauseGame();

            // The standard EventSystem drives the window while it is open; CloseBugReportTool
            // swaps the two event systems back.
            _rewiredEventSystem.SetActive(false);
            _defaultEventsSytem.SetActive(true);


            StartCoroutine(OpenWindow_Coroutine());


        }

        IEnumerator OpenWindow_Coroutine()
        {
            // Activation and selection wait until the end of the frame.
            yield return new WaitForEndOfFrame();
            BugReportWindow.SetActive(true);
            UIComponentBase<UIView>.UnityEventSystem.SetSelectedGameObject(DefaultSelectedElement);
            BGInputManager.Instance.LockCursor(false);
        }

        public void CloseBugReportTool()
        {
            if(!IsOpen)
            {
                return;
            }

            BGInputManager.Instance.ChangeControllerMap(ControllerMaps.Player, true);


            ClosePainter();

            // Every slot is emptied so the next open starts with no screenshots. The references
            // are dropped, not destroyed.
            for (int i = 0; i < screenshotSlots.Count; i++)
            {
                RemoveScreenshot(i);
            }
            IsOpen = false;


            // This undoes the pause set by OpenBugReportTool.
            TogglePauseGame();

            BugReportWindow.SetActive(false);

            // Restores the selection that OpenBugReportTool saved.
            UIComponentBase<UIView>.UnityEventSystem.SetSelectedGameObject(_previouslySelectedUIItem);


            BGInputManager.Instance.LockCursor(true);

            _rewiredEventSystem.SetActive(true);
            _defaultEventsSytem.SetActive(false);


            //Clear any UI messages
            _fillInFormMessage.SetActive(false);
            _errorMessage.SetActive(false);

            //reenable back button that goes back to main menu
            BackButton.Enable();

            BGInputManager.Instance.EnablePlayerInput();

        }

        public void TogglePauseGame()
        {
            if (pauseGameOnActive)
            {
                // For example, timeScale 1 goes to 0 on open and back to 1 on close. Unpausing
                // always sets 1, not the timeScale that was in effect before opening.
                if (!paused)
                {
                    paused = true;
                    Time.timeScale = 0;
                }
                else
                {
                    paused = false;
                    Time.timeScale = 1;
                }
            }
        }

        public void RemoveScreenshot(int screenshotIndex)
        {
            // screenshotIndex is not range-checked, so it must be a valid index into
            // screenshotSlots.
            screenshotSlots[screenshotIndex].texture = null;

            //clear color back to true color. So the blue getting there isn't carried over. Alpha needs to be 0 as well so no visible garbage is shown
            screenshotSlots[screenshotIndex].color = _defaultScreenShotColor;
        }

    }

}
