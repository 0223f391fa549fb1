/*
 * Plays a menu click sound through the sound manager each time the slider's value changes,
 * listening only while this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using Rewired;
using UnityEngine.EventSystems;

public class UISliderSound : MonoBehaviour
{
    private Slider _slider;

    private void Awake()
    {
        _slider = GetComponent<Slider>();
    }

    private void OnEnable()
    {
        // Adding here and removing in OnDisable keeps one listener per enable cycle, so
        // re-enabling never stacks duplicate click sounds.
        _slider.onValueChanged.AddListener(OnSliderValueChanged);
    }

    private void OnDisable()
    {
        _slider.onValueChanged.RemoveListener(OnSliderValueChanged);
    }

    private void OnSliderValueChanged(float value)
    {
        PlayClickSFX();
    }

    public void PlaySelectedSFX()
    {
        // Both sound methods skip playback when no SoundManager instance exists.
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayUISound("menu_button_select", gameObject);
        }
    }

    public void PlayClickSFX()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayUISound("menu_button_click", gameObject);
        }
    }
}
