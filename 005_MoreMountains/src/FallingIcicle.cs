/*
 * Runs one icicle through shake, fall and respawn. StartFall shakes the projectile in place on the
 * fixed update step and then enables its Projectile component so it moves. DestroyIcicle hides it,
 * and after _respawnTime Respawn puts it back at its start pose with the Projectile disabled.
 * _triggered blocks a second StartFall until Respawn clears it. A revive from an AutoRespawn on
 * the same object stops pending coroutines and the shake before resetting.
 */
using System.Collections;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class FallingIcicle : MonoBehaviour
{
    [SerializeField] private float _timeToShake = 0.5f;
    [SerializeField] private float _respawnTime = 2f;
    [SerializeField] private float _shakeStrength = 0.05f;
    [SerializeField] private int _shakeVibratio = 16;
    [SerializeField] private float _shakeRandomness;
    // Components
    [SerializeField] private Projectile _projectile;
    [SerializeField] private Collider2D _triggerCollider;
    
    private Coroutine _respawnCoroutine;
    private Sequence _shakeTweenSequence;
    /// <summary>
    /// Captured in Awake, before any shake or fall, and every reset returns the projectile to this
    /// pose.
    /// </summary>
    private Vector3 _startPosition;
    private Quaternion _startRotation;
    private AutoRespawn _autoRespawn;
    
    // Flags
    private bool _triggered;


    public void Awake()
    {
        _startPosition = _projectile.gameObject.transform.position;
        _startRotation = _projectile.gameObject.transform.rotation;
        _autoRespawn = GetComponent<AutoRespawn>();
    }

    public void StartFall()
    {
        // Repeat calls are ignored while shaking, falling or waiting to respawn.
        if (_triggered)
        {
            return;
        }

        _triggered = true;

        _shakeTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);
        _shakeTweenSequence.Append(_projectile.gameObject.transform.DOShakePosition(_timeToShake, _shakeStrength, _shakeVibratio, _shakeRandomness, false, false)
            .SetUpdate(UpdateType.Fixed)
            .OnComplete(EnableFall));
    }

    private void EnableFall()
    {
        // The shake has moved the projectile off its start, so it is put back before the
        // Projectile component is enabled and starts moving.
        _shakeTweenSequence.Kill();
        
        _projectile.gameObject.gameObject.transform.position = _startPosition;
        _projectile.gameObject.gameObject.transform.rotation = _startRotation;
        _projectile.enabled = true;
    }
    
    public void DestroyIcicle()
    {
        // The trigger collider also goes off, so it stops reacting until Respawn turns it back on.
        _projectile.enabled = false;
        _projectile.gameObject.SetActive(false);
        _triggerCollider.enabled = false;
        
        // A pending respawn is replaced, so a second destroy restarts the delay instead of
        // queueing two respawns.
        if (_respawnCoroutine != null)
        {
            StopCoroutine(_respawnCoroutine);
        }
        
        _respawnCoroutine = StartCoroutine(Respawn_Coroutine());
    }

    private IEnumerator Respawn_Coroutine()
    {
        yield return new WaitForSeconds(_respawnTime);
        
        Respawn();
        _respawnCoroutine = null;
    }

    public void Respawn()
    {
        _triggered = false;
        
        _projectile.gameObject.transform.position = _startPosition;
        _projectile.gameObject.transform.rotation = _startRotation;
        // The Projectile stays disabled, so the icicle hangs still until the next StartFall.
        _projectile.enabled = false;
        _projectile.gameObject.SetActive(true);
        _triggerCollider.enabled = true;
    }

    protected virtual void OnRevive()
    {
        StopAllCoroutines();

        _shakeTweenSequence.Kill();
        Respawn();
    }

    protected virtual void OnEnable()
    {
        // Subscribes only when an AutoRespawn is present. OnDisable unsubscribes through the
        // reference cached in Awake.
        if (gameObject.GetComponentNoAlloc<AutoRespawn>() != null)
            gameObject.GetComponentNoAlloc<AutoRespawn>().OnRevive += OnRevive;
    }

    protected virtual void OnDisable()
    {
        StopAllCoroutines();
        _shakeTweenSequence.Kill();
        
        if (_autoRespawn != null)
        {
            _autoRespawn.OnRevive -= OnRevive;
        }
    }
}
