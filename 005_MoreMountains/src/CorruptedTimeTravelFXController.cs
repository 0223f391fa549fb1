/*
 * Plays the time travel effect by firing the "PlayFX" trigger on its animator.
 */
using UnityEngine;

public class CorruptedTimeTravelFXController : MonoBehaviour
{
    [SerializeField] private Animator _animator;

    public void PlayTimeTravelFX()
    {
        _animator.SetTrigger("PlayFX");
    }
}
