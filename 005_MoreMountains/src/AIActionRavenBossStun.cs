/*
 * Stuns the boss in a scripted sequence. After flagging it as recovering and waiting, the boss
 * tweens to the recover transform and its ice armour breaks a third of the way in. It then drops
 * to the stun transform along a falling curve. Landing plays sound and particles and shakes the
 * camera, then triggers the Defeated animation and the wrapper's Stun. FinishAttack ends it by
 * returning to Idle.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using DG.Tweening;
using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An action to Stun the Raven on the Ice Boss
/// </summary>
public class AIActionRavenBossStun : MoreMountains.Tools.AIAction
{
    [Header("References")]
    [SerializeField] private AIIceRavenBoss _iceRavenBossWrapper;
    [SerializeField] private ParticleSystem _fallImpactPFX;
    [SerializeField] private Animator _animator = null;

    [SerializeField] private AnimationCurve _recoverMovementCurve = null;
    [SerializeField] private AnimationCurve _fallingCurve = null;
    
    [Header("Settings")]
    [SerializeField] private float _movementTime = 1.5f;
    [SerializeField] private float _fallTime = 0.75f;

    private bool _isAttacking;

    [SerializeField] private Transform _recoverPosition = null;
    [SerializeField] private Transform _stunPosition = null;

    [Header("Time settings")]
    [SerializeField] private float _recoverTime = 2f;
    [SerializeField] private float _enableDamageTime = 2f;


    [Header("References")]
    [SerializeField] private Collider2D _hitbox = null;
    [SerializeField] private GameObject[] _damageColliders = null;
    
    private Sequence _fallToStunPositionTweenSequence;
    private Sequence _goToCampPositionTweenSequence;

    /// <summary>
    /// On init we call the base initialization
    /// </summary>
    protected override void Initialization()
    {
        base.Initialization();
    }

    /// <summary>
    /// On PerformAction, starts the stun
    /// </summary>
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            StartAction();
        }
        base.PerformAction();
    }

    /// <summary>
    /// Stops the stun coroutines first, so none of the remaining steps run after the boss is back
    /// in Idle.
    /// </summary>
    public void FinishAttack()
    {
        StopAllCoroutines();
        _isAttacking = false;
        _brain.TransitionToState("Idle");
    }

    private void StartAction()
    {
        StartCoroutine(Stun_Coroutine());
    }

    IEnumerator Stun_Coroutine()
    {
        Debug.Log("Start Stun coroutine");
        _iceRavenBossWrapper.SetRecovering(true);
        // With the defaults, 2 s recover, 1.5 s movement and 0.75 s fall: the armour breaks at 2.5
        // s, the fall starts at 3.5 s, the boss lands at 4.25 s and Defeated fires 0.15 s later.
        yield return new WaitForSeconds(_recoverTime);
        _goToCampPositionTweenSequence = DOTween.Sequence()
            .SetUpdate(UpdateType.Fixed)
            .Append(transform.DOMove(_recoverPosition.position, _movementTime)
            .SetEase(_recoverMovementCurve)
            .SetUpdate(UpdateType.Fixed));

        yield return new WaitForSeconds(_movementTime / 3f);
        _iceRavenBossWrapper.BreakIceArmor();
        yield return new WaitForSeconds(2f * _movementTime / 3f);
        // Begins once the full movement time has passed, which is when the move tween should
        // finish.
        _fallToStunPositionTweenSequence = DOTween.Sequence().SetUpdate(DG.Tweening.UpdateType.Late)
            .Append(
                transform.DOMove(_stunPosition.position, _fallTime)
                .SetEase(_fallingCurve)
                .SetUpdate(DG.Tweening.UpdateType.Fixed)
                .OnComplete(() =>
                {
                    StartCoroutine(PlayStunFX_Coroutine());
                })
            );
    }

    IEnumerator PlayStunFX_Coroutine()
    {
        if(SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("raven_megastomped",this.gameObject);
        }
        _fallImpactPFX.Play(true);
        _iceRavenBossWrapper.ShakeCamera();
        _animator.ResetTrigger("Fly");
        // Leaving the state within these 0.15 s stops this coroutine, so Defeated and Stun are
        // then skipped.
        yield return new WaitForSeconds(0.15f);
        _animator.SetTrigger("Defeated");
        _iceRavenBossWrapper.Stun();
        yield return null;
    }

    public override void OnExitState()
    {
        base.OnExitState();
        StopAllCoroutines();
        // Null-conditional because the tweens only exist once the coroutine gets past its first
        // wait, so an earlier exit finds them unset.
        _goToCampPositionTweenSequence?.Kill();
        _fallToStunPositionTweenSequence?.Kill();
        _isAttacking = false;
    }

    protected void OnRestart()
    {
        _change = 0;
        _isAttacking = false;
    }

    protected virtual void OnEnable()
    {
        _iceRavenBossWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _iceRavenBossWrapper.OnRestartEvent -= OnRestart;
    }
}
