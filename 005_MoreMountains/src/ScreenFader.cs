/*
 * Fades the HUD camera in or out over a fixed time set in the inspector, passing the fade-to-white
 * choice through to the fade-out.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class ScreenFader : MonoBehaviour
{
    /// <summary>
    /// The duration passed to the HUD controller for both fades.
    /// </summary>
    [SerializeField] private float _fadeTime = 1f;

    public void FadeIn()
    {
        PersistentSingleton<HUDController>.Instance.FadeInCamera(_fadeTime, null, false);
    }

    public void FadeOut(bool fadeToWhite = false)
    {
        PersistentSingleton<HUDController>.Instance.FadeOutCamera(_fadeTime, null, false, fadeToWhite);
    }
}
