/*
 * Plays a named sound through the SoundManager singleton, attaching it to TriggerGameObject when
 * that is set and to this component's own GameObject otherwise.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class PlaySound : MonoBehaviour
{
    public GameObject TriggerGameObject;
    public string testSFX;

    [ContextMenu("Test SFX")]
    public void PlaySFX(string sound)
    {
        // When no SoundManager instance exists, the call silently does nothing.
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            if(TriggerGameObject != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(sound, TriggerGameObject);
            }
            else
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(sound, this.gameObject);
            }            
        }
    }
    /// <summary>
    /// Same as PlaySFX, but takes the sound name from the testSFX field, so it needs no argument
    /// and can run from the Inspector context menu.
    /// </summary>
    [ContextMenu("Test SFX")]
    public void TESTPlaySFX()
    {
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            if (TriggerGameObject != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(testSFX, TriggerGameObject);
            }
            else
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(testSFX, this.gameObject);
            }
        }
    }
}
