/*
 * Plays the named select or click UI sound through the SoundManager singleton, doing nothing if no
 * instance exists.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// Public methods for wiring to UI events, passing this object as the sound's source.
/// </summary>
public class PlayUISound : MonoBehaviour
{
    public void PlaySelectedSFX()
    {
        if (PersistentSingleton<SoundManager>.Instance != null)
            PersistentSingleton<SoundManager>.Instance.PlayUISound("menu_button_select", this.gameObject);
    }
    
    public void PlayClickSFX()
    {
        if (PersistentSingleton<SoundManager>.Instance != null)
            PersistentSingleton<SoundManager>.Instance.PlayUISound("menu_button_click", this.gameObject);
    }
}
