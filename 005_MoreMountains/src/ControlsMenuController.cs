/*
 * Shows the control-layout picture that matches the current input device: the Xbox layout when a
 * controller is connected, otherwise the keyboard layout. The Switch and PS4 containers are hidden
 * in both branches. The check runs once in Awake and again each time the view starts showing, so
 * plugging in or removing a controller between visits is picked up.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using Rewired.Integration.UnityUI;
using Doozy.Engine.UI;

public class ControlsMenuController : MonoBehaviour
{
    [SerializeField] GameObject _switchControllerContainer;
    [SerializeField] GameObject _keyboardControllerContainer;
    [SerializeField] GameObject _ps4ControllerContainer;
    [SerializeField] GameObject _xboxControllerContainer;
    [SerializeField] UIView _uiView;

    private Resolution[] _resolutions;

    void Awake()
    {
        // Clearing first drops any handler wired elsewhere, so OnOpen is the only reaction to the
        // show start.
        _uiView.ShowBehavior.OnStart.Event.RemoveAllListeners();
        _uiView.ShowBehavior.OnStart.Event.AddListener(OnOpen);

        ShowProperController();
    }

    private void OnOpen()
    {
        ShowProperController();
    }

    private void ShowProperController()
    {
        // Only two outcomes exist here: Xbox when any controller is connected, keyboard otherwise.
        if(PersistentSingleton<BGInputManager>.Instance.IsControllerConnected())
        {
            _keyboardControllerContainer.SetActive(false);
            _switchControllerContainer.SetActive(false);
            _ps4ControllerContainer.SetActive(false);
            _xboxControllerContainer.SetActive(true);
        }
        else
        {
            _keyboardControllerContainer.SetActive(true);
            _switchControllerContainer.SetActive(false);
            _ps4ControllerContainer.SetActive(false);
            _xboxControllerContainer.SetActive(false);
        }
    }
}
