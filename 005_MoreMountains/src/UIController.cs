/*
 * Forwards UI requests from the rest of the game to objects wired in the inspector. Node jumps go
 * to a Nody graph controller, confirmation prompts go to a dialog window, and a camera is handed
 * to the prompt canvases.
 */
using MoreMountains.Tools;
using UnityEngine;
using Doozy.Engine.Nody;
using UnityEngine.Events;

public class UIController : PersistentSingleton<UIController>
{
    [SerializeField] private GraphController _graphControler = null;
    [SerializeField] private ConfirmationDialogWindow _confirmationDialogPanel = null;
    [SerializeField] private Canvas _hudCanvas = null;
    [SerializeField] private Canvas _menuCanvas = null;

    [SerializeField] private Canvas _promptCanvas = null;
    [SerializeField] private Canvas _pointerPromptCanvas = null;
    [SerializeField] private Canvas _cameraEffectsCanvas = null;


    public void GoToNode(string nodeName)
    {
        _graphControler.GoToNodeByName(nodeName);
    }

    /// <summary>
    /// The two closing flags go unchanged to ShowPopUp, which decides what they do.
    /// </summary>
    public void OpenConfirmationDialogPanel(string title, string message, UnityAction OnAcceptCallback, UnityAction OnCancelCallback, bool selectPreviousSelectableWhenClosing = true, bool singleOptionWindow = false)
    {
        _confirmationDialogPanel.ShowPopUp(title, message, OnAcceptCallback, OnCancelCallback, selectPreviousSelectableWhenClosing, singleOptionWindow);
    }


    /// <summary>
    /// Only the prompt and pointer prompt canvases receive the camera; the other serialized
    /// canvases are left untouched here.
    /// </summary>
    public void AssignCanvasCamera(Camera cam)
    {
        _promptCanvas.worldCamera = cam;
        _pointerPromptCanvas.worldCamera = cam;
    }
}
