/*
 * Drives the boss's mega stomp: a telegraph wait, a physics-timed drop to a ground marker, then a
 * recovery phase that shortens as the boss stage rises. The attack coroutine moves the body with a
 * DOTween sequence on the fixed update. The sequence's completion callback starts the recovery
 * coroutine, and recovery ends by calling FinishRecovering, which returns to "SelectAttack". Both
 * the finish and the state exit re-arm the ram attack's side triggers, and both clear _isAttacking
 * so the next visit can stomp again.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.Tools;

using DG.Tweening;
using MoreMountains.CorgiEngine;

public class AIActionTormentorStomp : AIAction
{
    [Header("References")]
    [SerializeField]
    private AITormentorBoss _tormentorWrapper = default;
    [SerializeField]
    private AIActionTormentorRamAttack _ramAttack = default;
    [SerializeField]
    private Animator _animator = default;
    [SerializeField]
    private Transform _stompPosition = default;
    [SerializeField]
    private Transform _offsetPosition = default;
    [SerializeField]
    private GameObject _megaStompEffectPosition = default;
    [SerializeField]
    private ParticleSystem _megaStompPFX = default;

    [SerializeField]
    private float _stompTimeLength = 0.25f;
    /// <summary>
    /// Base wait after impact before the recovery animation. Each boss stage subtracts
    /// _startRecoveryTimeMultiplier from it.
    /// </summary>
    [SerializeField]
    private float _startRecoveryTime = 1f;
    [SerializeField]
    private float _startRecoveryTimeMultiplier = 0.1f;
    /// <summary>
    /// Base length of the recovery animation. Each boss stage subtracts _recoveryTimeMultiplier
    /// from it.
    /// </summary>
    [SerializeField]
    private float _recoveryTime = 1f;
    [SerializeField]
    private float _recoveryTimeMultiplier = 0.1f;
    [SerializeField]
    private float _idleTimeAfterStomp = 0.5f;

    private float _recoveringTimeLength = 1f;
    private float _telegraphTimeLength = 1f;

    private bool _isAttacking;
    /// <summary>
    /// Kept as a field so OnExitState can kill a drop that is still moving.
    /// </summary>
    private Sequence _stompTweenSequence;

    protected override void Initialization()
    {
        base.Initialization();
    }
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            StartAttack();
        }
        base.PerformAction();
    }

    public void SetAttackTimes(float telegraphTime, float attackTime)
    {
        _telegraphTimeLength = telegraphTime;
        _recoveringTimeLength = attackTime;
    }

    /// <summary>
    /// Ends the attack: it stops any coroutine still pending, re-enables the ram attack's side
    /// triggers and hands control to attack selection.
    /// </summary>
    public void FinishRecovering()
    {
        StopAllCoroutines();

        _ramAttack.RestartSideTriggers();
        _isAttacking = false;
        _brain.TransitionToState("SelectAttack");
    }
    private void StartAttack()
    {
        // PerformAction runs every frame the state is active, so this guard ensures only one stomp
        // sequence per visit.
        if (_isAttacking)
        {
            return;
        }
        _isAttacking = true;
        StartCoroutine(Stomp_Coroutine());
    }

    private IEnumerator Stomp_Coroutine()
    {
        yield return new WaitForSeconds(_telegraphTimeLength);
        _tormentorWrapper.FacePlayer();

        // Clears any telegraph trigger left set, so the animator cannot go back into the telegraph
        // after the stomp starts.
        _animator.ResetTrigger("MegaStompTelegraph");
        _animator.SetTrigger("MegaStomp");

        // The drop keeps x and z and sets y so that the _offsetPosition point lands on the
        // _stompPosition height. Example: body y 5 and offset y 3 give a gap of 2, so with the
        // stomp marker at y 0 the body target is y 2 and the offset point ends at 0.
        Vector3 _stompDirection = transform.position - _offsetPosition.position;
        Vector3 _targetPosition = new Vector3(transform.position.x, _stompPosition.position.y + _stompDirection.y, transform.position.z);

        // The sequence and the move both run on the fixed update, so the drop stays in step with
        // physics.
        _stompTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);

        _stompTweenSequence.Append(transform.DOMove(_targetPosition, _stompTimeLength).SetUpdate(UpdateType.Fixed)
            .OnComplete(() =>
                {
                    // Recovery starts only when the drop has finished, so the shake, sound and
                    // particles line up with the moment of impact.
                    StartCoroutine(Recovering_Coroutine());
                }
            )
        );
    }

    private IEnumerator Recovering_Coroutine()
    {
        _tormentorWrapper.CameraShake();
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("tormentor_stomp", this.gameObject);
        }
        // The particle object is activated before Play so the effect is visible even if it was
        // left inactive.
        _megaStompPFX.gameObject.SetActive(true);
        _megaStompPFX.Play();

        // The wait shrinks as the stage rises. Example: 1 - 3 × 0.1 gives 0.7 seconds at stage 3.
        yield return new WaitForSeconds(_startRecoveryTime - _tormentorWrapper.CurrentStage * _startRecoveryTimeMultiplier);
        _animator.ResetTrigger("MegaStomp");
        _animator.SetTrigger("MegaStompRecovery");

        yield return new WaitForSeconds(_recoveryTime - _tormentorWrapper.CurrentStage * _recoveryTimeMultiplier);
        _animator.ResetTrigger("MegaStompRecovery");
        _animator.SetTrigger("Idle");

        yield return new WaitForSeconds(_idleTimeAfterStomp);

        FinishRecovering();
    }
    public override void OnExitState()
    {
        base.OnExitState();

        _ramAttack.RestartSideTriggers();

        // Killing the sequence stops an unfinished drop, and StopAllCoroutines cancels any wait in
        // progress, so nothing from this attack runs after the state is left.
        _stompTweenSequence.Kill();
        StopAllCoroutines();
        _isAttacking = false;
    }

    protected void OnRestart()
    {
        _change = 0;
        _isAttacking = false;
    }

    protected virtual void OnEnable()
    {
        _tormentorWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _tormentorWrapper.OnRestartEvent -= OnRestart;
    }
}
