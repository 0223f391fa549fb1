/*
 * Keeps the music and sound sliders in step with SettingsManager. Moving a slider writes the
 * volume at once, opening the view reloads the stored values into the sliders, and closing the
 * view saves the settings.
 */
using Doozy.Engine.UI;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// i.  controller script for game options
/// </summary>
public class OptionsMenuController : MonoBehaviour
{
    [SerializeField] Slider _sliderMusicVolume;
    [SerializeField] Slider _sliderSoundsVolume;

    [SerializeField] UIView _uiView;

    [SerializeField] UIButton _languageButton;

    Resolution[] _resolutions;

    private void Awake()
    {
        _uiView.ShowBehavior.OnStart.Event.RemoveAllListeners();
        _uiView.ShowBehavior.OnStart.Event.AddListener(OnOpen);

        _uiView.HideBehavior.OnFinished.Event.RemoveAllListeners();
        _uiView.HideBehavior.OnFinished.Event.AddListener(OnClose);
    }


    private void Start()
    {
        // The values are assigned before the listeners are added, so the initial fill does not
        // call SetMusicVolume or SetSfxVolume.
        _sliderMusicVolume.value = SettingsManager.Settings.MusicVolume;
        _sliderSoundsVolume.value = SettingsManager.Settings.SfxVolume;

        _sliderMusicVolume.onValueChanged.AddListener(OnSlliderMusicChanged);
        _sliderSoundsVolume.onValueChanged.AddListener(OnSliderSoundsChanged);
    }

    private void        SetResolution(int resolutionIndex)
    {
        SettingsManager.SetResolution(_resolutions[resolutionIndex].width, _resolutions[resolutionIndex].height);
    }

    private void        OnSlliderMusicChanged(float value)
    {
        SettingsManager.SetMusicVolume(value);
    }

    private void        OnSliderSoundsChanged(float value)
    {
        SettingsManager.SetSfxVolume(value);
    }

    private void        OnOpen()
    {
        // The listeners are attached by now, but a Slider raises onValueChanged only when the
        // value differs, and any call then just writes the stored value back.
        _sliderMusicVolume.value    = SettingsManager.Settings.MusicVolume;
        _sliderSoundsVolume.value   = SettingsManager.Settings.SfxVolume;
    }

    private void        OnClose()
    {
        SettingsManager.SaveSettings();
    }
}
