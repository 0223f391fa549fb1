/*
 * Plays the time-travel teleport effect by firing the "PlayFX" trigger on its Animator.
 */
using MoreMountains.Tools;
using UnityEngine;

public class TimeTravelTeleportFXController : Singleton<TimeTravelTeleportFXController>
{
    [SerializeField] private Animator _animator;

    public void PlayTimeTravelFX()
    {
        _animator.SetTrigger("PlayFX");
    }
}
