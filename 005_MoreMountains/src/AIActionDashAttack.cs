/*
 * Runs a boss dash between two fixed points. After a teleport delay the body moves to one end
 * point, shows a telegraph and turns to face the first player. After the rest of the telegraph
 * time it teleports, enables the damage collider and moves to the other end point with a DOTween
 * sequence. When the move completes, the ending coroutine stops the effects, waits and hands
 * control back to the "SelectAttack" state. _isAttacking stops repeated PerformAction calls from
 * starting overlapping dashes, and _fromRight flips after every dash so the direction alternates.
 * Leaving the state or a restart event kills the tween and coroutines and clears the flag.
 */
using System.Collections;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionDashAttack : AIAction
{
    [Header("References")] [SerializeField]
    protected AIGrandmasterBoss _grandmasterWrapper;

    [SerializeField] protected Animator _animator;
    [SerializeField] protected GameObject _telegraphObject;
    [SerializeField] private ParticleSystem _telegraphPFX;
    [SerializeField] private ParticleSystem _dashEffectParticle;
    [SerializeField] private BGCharacter _character;
    [SerializeField] private TrailRenderer _trail;
    [SerializeField] private Color _glowColor;
    [SerializeField] private Collider2D _dashDamageCollider;

    [Header("Positions")] [SerializeField] private Transform _leftPosition;

    [SerializeField] private Transform _rightPosition;
    /// <summary>
    /// The dash lasts 1 / _dashSpeed seconds whatever the distance between the points, so a value
    /// of 2 gives a 0.5 second dash.
    /// </summary>
    [Space] [SerializeField] private float _dashSpeed = 1;
    [SerializeField] private float _dissappearTimeAfterDash = 1;

    /// <summary>
    /// The attack selector sets this before each dash. It includes the first teleport wait in
    /// StartDash_Coroutine, so the visible telegraph is this value minus TeleportTime.
    /// </summary>
    protected float _timeLengthTelegraphAttackTime = 1;
    protected float _finishSmashAttackAnimationTime = 1f;
    protected bool _isAttacking;
    private Sequence _dashTweenSequence;
    /// <summary>
    /// When true, the next dash starts at _rightPosition. DecideDashPositions toggles it and
    /// OnRestart sets it back to true.
    /// </summary>
    private bool _fromRight = true;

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

    public void SetTelegraphTime(float telegraphTime)
    {
        _timeLengthTelegraphAttackTime = telegraphTime;
    }

    /// <summary>
    /// Resetting both triggers keeps a trigger that was set but never consumed from firing later.
    /// StopAllCoroutines also ends EndDash_Coroutine, which calls this method as its last step.
    /// </summary>
    public virtual void FinishDashAttack()
    {
        _dashDamageCollider.gameObject.SetActive(false);
        StopAllCoroutines();
        _isAttacking = false;
        _animator.ResetTrigger("DashStart");
        _animator.ResetTrigger("DashEnd");
        _brain.TransitionToState("SelectAttack");
    }

    private IEnumerator EndDash_Coroutine()
    {
        _trail.emitting = false;
        if (_dashEffectParticle)
        {
            _dashEffectParticle.Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        _dashDamageCollider.gameObject.SetActive(false);
        _grandmasterWrapper.Teleport(false);
        _animator.SetTrigger("DashEnd");
        yield return new WaitForSeconds(_dissappearTimeAfterDash);
        FinishDashAttack();
    }

    private IEnumerator StartDash_Coroutine()
    {
        yield return new WaitForSeconds(_grandmasterWrapper.TeleportTime);

        var dashPosition = DecideDashPositions();
        transform.position = dashPosition[0];
        _telegraphPFX.Play(true);
        FlipTowardsCharacter();
        // Example: with a telegraph of 1 and TeleportTime 0.3, the waits are 0.3 and then 0.7,
        // plus another 0.3 after Teleport(true), so movement starts 1.3 seconds after the attack
        // begins.
        yield return new WaitForSeconds(_timeLengthTelegraphAttackTime - _grandmasterWrapper.TeleportTime);

        _grandmasterWrapper.Teleport(true);
        _telegraphPFX.Stop(true);
        yield return new WaitForSeconds(_grandmasterWrapper.TeleportTime);
        _animator.SetTrigger("DashStart");
        _dashDamageCollider.gameObject.SetActive(true);
        PlayDashFX();

        // The move ticks in FixedUpdate. Only its completion starts the ending, so killing the
        // sequence first means no ending runs.
        _dashTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Normal).Append(
            transform.DOMove(dashPosition[1], 1f / _dashSpeed).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed)
                .OnComplete((() => { StartCoroutine(EndDash_Coroutine()); })));

        yield return null;
    }

    private void PlayDashFX()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("grandmaster_dash", gameObject);
        }

        _trail.emitting = true;
        // The particle keeps the size of its current scale but takes its sign from the facing.
        // Example: transform scale (1,1,1) facing left and particle scale (2,2,1) give (-2,2,1).
        var centerInverseLocalScale = _character.IsFacingRight
            ? transform.localScale
            : Vector3.Scale(transform.localScale, new Vector3(-1, 1, 1));
        centerInverseLocalScale.x *= Mathf.Abs(_dashEffectParticle.gameObject.transform.localScale.x);
        centerInverseLocalScale.y *= Mathf.Abs(_dashEffectParticle.gameObject.transform.localScale.y);
        _dashEffectParticle.gameObject.transform.localScale = centerInverseLocalScale;

        _dashEffectParticle.Play(true);
    }

    protected void StartAttack()
    {
        if (_isAttacking)
        {
            return;
        }

        _isAttacking = true;
        StartCoroutine(StartDash_Coroutine());
    }

    private void FlipTowardsCharacter()
    {
        // The target is always the first registered player. When the x positions are equal, facing
        // is left unchanged.
        var character = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
        if ((transform.position.x < character.transform.position.x && !_character.IsFacingRight) ||
            (transform.position.x > character.transform.position.x && _character.IsFacingRight))
        {
            _character.Flip();
        }
    }

    public void SetAttackTimes(float telegraphTime, float attackTime)
    {
        _timeLengthTelegraphAttackTime = telegraphTime;
    }

    public override void OnExitState()
    {
        base.OnExitState();
        StopAllCoroutines();
        // Kill does not run OnComplete, so no ending coroutine starts after the state has been
        // left.
        _dashTweenSequence?.Kill();
        _dashDamageCollider.gameObject.SetActive(false);
        _isAttacking = false;
        Helpers.ResetParameters(_animator);
    }

    /// <summary>
    /// Index 0 is the start and index 1 the end. The first call goes right to left, the next left
    /// to right, and so on.
    /// </summary>
    private Vector3[] DecideDashPositions()
    {
        var dashPositions = new Vector3[2];

        if (_fromRight)
        {
            dashPositions[0] = _rightPosition.position;
            dashPositions[1] = _leftPosition.position;
        }
        else
        {
            dashPositions[0] = _leftPosition.position;
            dashPositions[1] = _rightPosition.position;
        }

        _fromRight = !_fromRight;
        return dashPositions;
    }

    protected virtual void OnRestart()
    {
        _change = 0;
        _dashTweenSequence?.Kill();
        _dashDamageCollider.gameObject.SetActive(false);
        _isAttacking = false;
        _fromRight = true;
    }

    /// <summary>
    /// This subscription is paired with OnDisable, so only enabled instances receive restarts.
    /// </summary>
    protected virtual void OnEnable()
    {
        _grandmasterWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _grandmasterWrapper.OnRestartEvent -= OnRestart;
    }
}
