/*
 * Plays one ground spike attack. SpawnAttack activates the object and runs a timed animator
 * sequence: telegraph, then spikes with particles after _telegraphTime, then hide after _hideTime.
 * EnableDamageCollider switches damage on, and DestroySpikes switches it off and deactivates the
 * whole object.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class IceGroundSpikesAttack : MonoBehaviour
{
    [SerializeField] private float _telegraphTime = 1f;
    [SerializeField] private float _hideTime = 1.5f;
    [SerializeField] private Collider2D _damageCollider;
    [SerializeField] private GameObject _damageObject;
    [SerializeField] private Animator _animator;
    [SerializeField] private ParticleSystem _PFX;
    
    /// <summary>
    /// These setters change the delays read by the next attack coroutine, so call them before
    /// SpawnAttack.
    /// </summary>
    public void SetTelegraphTime(float time)
    {
        _telegraphTime = time;
    }

    public void SetDisableTime(float time)
    {
        _hideTime = time;
    }
    
    public void SpawnAttack()
    {
        this.gameObject.SetActive(true);
        // Activation comes first because Unity cannot start a coroutine on an inactive object.
        StartCoroutine(StartAttack_Coroutine());
    }

    private IEnumerator StartAttack_Coroutine()
    {
        _animator.SetTrigger("Telegraph");
        
        yield return new WaitForSeconds(_telegraphTime);
        _PFX.Play(true);

        _animator.SetTrigger("SpawnSpikes");

        yield return new WaitForSeconds(_hideTime);

        _animator.SetTrigger("HideSpikes");
    }

    private void EnableDamageCollider()
    {
        _damageObject.SetActive(true);
        _damageCollider.enabled = true;
    }

    private void DestroySpikes()
    {
        _damageCollider.enabled = false;
        _damageObject.SetActive(false);
        // Deactivating the object also stops any coroutine still running on it.
        gameObject.SetActive(false);
    }
}
