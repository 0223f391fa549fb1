/*
 * Graphics options menu built on a deduplicated list of screen sizes. Start loads saved settings
 * into the toggles and the resolution dropdown, then attaches handlers that call SettingsManager.
 * Settings are saved each time the Doozy view finishes hiding. The festivity toggle is hidden
 * unless FestivitiesDatesManager reports a Christmas date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Doozy.Engine.Settings;
using Doozy.Engine.Settings.Modules;
using Doozy.Engine.UI;
using Doozy.Engine.UI.Settings;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A width and height pair compared by value only, with no refresh rate.
/// </summary>
[Serializable]
public struct ScreenResolution : IEquatable<ScreenResolution>
{
    public int width;
    public int height;

    public static ScreenResolution[] supportedResolutions
    {
        get
        {
            var resolutions = Screen.resolutions;
            var supportedResolutions = new ScreenResolution[resolutions.Length];
            for (var i = 0; i < resolutions.Length; i++)
                supportedResolutions[i] = new ScreenResolution(resolutions[i]);
            // Screen.resolutions can list one size at several refresh rates. Distinct collapses
            // them through Equals and keeps first-seen order: 1920x1080 at 60 and at 144 Hz become
            // one entry.
            return supportedResolutions.Distinct().ToArray();
        }
    }

    public ScreenResolution(int a_Width, int a_Height)
    {
        width = a_Width;
        height = a_Height;
    }

    public ScreenResolution(Resolution a_Resolution)
    {
        width = a_Resolution.width;
        height = a_Resolution.height;
    }

    public bool Equals(ScreenResolution a_Other)
    {
        return width == a_Other.width && height == a_Other.height;
    }
}

public class GraphicsMenuController : MonoBehaviour
{
    [SerializeField] private UIToggle _toggleVsync;
    [SerializeField] private UIToggle _toggleFullScreen;
    [SerializeField] private UIToggle _toggleFestivityDecorations;
    [SerializeField] private TMP_Dropdown _resolutionsDropdown;
    [SerializeField] private UIView _uiView;

    private ScreenResolution[] _resolutions;

    /// <summary>
    /// Hooking the hide-finished event here makes OnClose save settings each time the view closes.
    /// </summary>
    private void Awake()
    {
        _uiView.ShowBehavior.OnStart.Event.RemoveAllListeners();
        _uiView.ShowBehavior.OnStart.Event.AddListener(OnOpen);

        _uiView.HideBehavior.OnFinished.Event.RemoveAllListeners();
        _uiView.HideBehavior.OnFinished.Event.AddListener(OnClose);
    }

    private void Start()
    {
        // Each toggle gets its saved value before its handler is attached, so setup doesn't call
        // the SettingsManager toggle methods, which flip a setting rather than read isOn.
        _toggleVsync.IsOn = SettingsManager.Settings.IsVsyncOn;
        _toggleVsync.Toggle.onValueChanged.RemoveAllListeners();
        _toggleVsync.Toggle.onValueChanged.AddListener(OnToggleVsyncChanged);

        _toggleFullScreen.IsOn = SettingsManager.Settings.IsFullScreen;
        _toggleFullScreen.Toggle.onValueChanged.RemoveAllListeners();
        _toggleFullScreen.Toggle.onValueChanged.AddListener(OnToggleFullScreenChanged);

        _toggleFestivityDecorations.IsOn = SettingsManager.Settings.IsFestivitiesDecorationEnabled;
        _toggleFestivityDecorations.Toggle.onValueChanged.RemoveAllListeners();
        _toggleFestivityDecorations.Toggle.onValueChanged.AddListener(OnToggleFestivityDecorationsChanged);

        if (!Singleton<FestivitiesDatesManager>.Instance.IsChristmasDate()) _toggleFestivityDecorations.gameObject.SetActive(false);

        _resolutionsDropdown.onValueChanged.RemoveAllListeners();
        _resolutionsDropdown.onValueChanged.AddListener(SetResolution);

        _resolutions = ScreenResolution.supportedResolutions;
        _resolutionsDropdown.ClearOptions();
        var options = new List<string>();
        var auxIndex = 0;
        // Builds labels such as "1920 X 1080" and records the index of the saved size. If no size
        // matches, index 0 stays selected.
        for (var i = 0; i < _resolutions.Length; i++)
        {
            var option = _resolutions[i].width + " X " + _resolutions[i].height;
            options.Add(option);

            if (_resolutions[i].width == SettingsManager.Settings.ResolutionX && _resolutions[i].height == SettingsManager.Settings.ResolutionY) auxIndex = i;
        }

        _resolutionsDropdown.AddOptions(options);
        // The listener is already attached, so a changed value here can call SetResolution with
        // the matching size.
        _resolutionsDropdown.value = auxIndex;
        _resolutionsDropdown.RefreshShownValue();
    }

    /// <summary>
    /// The index lines up with _resolutions because the options were added in the same order.
    /// </summary>
    private void SetResolution(int resolutionIndex)
    {
        SettingsManager.SetResolution(_resolutions[resolutionIndex].width, _resolutions[resolutionIndex].height);
    }

    private void OnToggleVsyncChanged(bool isOn)
    {
        SettingsManager.VsyncToggle();
    }

    private void OnToggleFullScreenChanged(bool isOn)
    {
        SettingsManager.FullScreenToggle();
    }

    private void OnToggleFestivityDecorationsChanged(bool isOn)
    {
        SettingsManager.FestivitiesDecorationsToggle();

        // The level manager is checked for null, and decorations are refreshed only when one
        // exists.
        if(Singleton<BGLevelManager>.Instance != null)Singleton<BGLevelManager>.Instance.SetFestivitiesDecorations();
    }

    private void OnOpen()
    {
    }

    private void OnClose()
    {
        SettingsManager.SaveSettings();
    }
}
