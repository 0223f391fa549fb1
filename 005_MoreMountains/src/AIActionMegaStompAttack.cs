/*
 * Runs a mega stomp. The body is placed at the target's x and the configured start height, shows a
 * telegraph and turns to face the first player. It then teleports and drops straight down to the
 * end height with a DOTween move. Completion starts the ending coroutine, which plays impact
 * effects and camera shake, opens the damage collider briefly, waits and returns the brain to
 * "SelectAttack". _isAttacking blocks overlapping stomps, and exiting the state or a restart kills
 * the tween and clears the flag.
 */
using System.Collections;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionMegaStompAttack : AIAction
{
    [Header("References")]
    [SerializeField] protected AIGrandmasterBoss _grandmasterWrapper;
    [SerializeField] protected Animator _animator;
    [SerializeField] protected GameObject _telegraphObject;
    [SerializeField] private ParticleSystem _megaStompPFX;
    [SerializeField] private ParticleSystem _telegraphPFX;
    [SerializeField] protected GameObject _megaStompDamageCollider;
    [Header("Positions")]
    [SerializeField] private Transform _megaStompStartPosition;
    [SerializeField] private Transform _megaStompEndPosition;
    [Space]
    [SerializeField] private float _megaStompSpeed = 1f;
    [SerializeField] private float _dissappearTimeAfterMegaStomp = 1f;
    [SerializeField] private float _damageColliderActiveTime = 0.5f;

    protected float _timeLengthTelegraphAttackTime = 1;
    protected float _finishSmashAttackAnimationTime = 1f;
    protected bool _isAttacking = false;
    /// <summary>
    /// The start point is saved so the drop keeps the x where it began, even if the target moves
    /// during the telegraph.
    /// </summary>
    private Vector3 _megaStompStartTeleportPosition;
    private Sequence _megaStompTweenSequence;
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
    
    /// <summary>
    /// The collider is turned off here as well, because StopAllCoroutines can cut short the
    /// coroutine that would otherwise disable it.
    /// </summary>
    public virtual void FinishMegaStompAttack()
    {
        StopAllCoroutines();
        _isAttacking = false;
        _megaStompDamageCollider.SetActive(false);
        _animator.ResetTrigger("MegaStompStart");
        _animator.ResetTrigger("MegaStompEnd");
        _brain.TransitionToState("SelectAttack");
    }
    
    public void SetTelegraphTime(float telegraphTime)
    {
        _timeLengthTelegraphAttackTime = telegraphTime;
    }

    private IEnumerator EndMegaStomp_Coroutine()
    {
        _animator.ResetTrigger("MegaStompStart");
        _animator.SetTrigger("MegaStompEnd");
        _megaStompPFX.Play(true);
        _grandmasterWrapper.CameraShake();
        _grandmasterWrapper.Teleport(false);
        StartCoroutine(EnableDamageCollider_Coroutine());
        // Example with the defaults: the collider opens at impact and closes after 0.5 seconds,
        // and the attack finishes after 1 second. If the collider time were longer,
        // FinishMegaStompAttack would close the collider at 1 second instead.
        yield return new WaitForSeconds(_dissappearTimeAfterMegaStomp);
        _megaStompPFX.Stop(true, ParticleSystemStopBehavior.StopEmitting);
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("grandmaster_megastomp", gameObject);
        }
        FinishMegaStompAttack();
    }
    
    private IEnumerator EnableDamageCollider_Coroutine()
    {
        _megaStompDamageCollider.SetActive(true);
        yield return new WaitForSeconds(_damageColliderActiveTime);
        _megaStompDamageCollider.SetActive(false);
    }

    private IEnumerator StartMegaStomp_Coroutine()
    {
        var megaStompStartTransform = transform;

        var startMegaStompPosition = GetMegaStompStartPosition();
        megaStompStartTransform.position = startMegaStompPosition;
        _telegraphPFX.Play(true);
        FlipTowardsCharacter();
        // Unlike the dash, the full telegraph time is waited here, and the teleport time comes
        // after it.
        yield return new WaitForSeconds(_timeLengthTelegraphAttackTime);
        
        
        _grandmasterWrapper.Teleport(true);
        _telegraphPFX.Stop(true);
        yield return new WaitForSeconds(_grandmasterWrapper.TeleportTime);
        _animator.SetTrigger("MegaStompStart");

        var megaStompEndTransform = transform;
        // Example: a target at x 3, start height 8 and end y -2 give a drop from (3, 8, 0) to (3,
        // -2, end z).
        var megaStompEndPosition =
            new Vector3(_megaStompStartTeleportPosition.x, _megaStompEndPosition.position.y,
                _megaStompEndPosition.position.z);

        // Killing this sequence keeps OnComplete from starting the ending.
        _megaStompTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Normal).Append(
            megaStompEndTransform.DOMove(megaStompEndPosition, 1f / _megaStompSpeed).SetEase(Ease.Linear)
                .SetUpdate(UpdateType.Fixed)
                .OnComplete(() => { StartCoroutine(EndMegaStomp_Coroutine()); }));

        yield return null;
    }

    protected void StartAttack()
    {
        if (_isAttacking)
        {
            return;
        }

        _isAttacking = true;
        StartCoroutine(StartMegaStomp_Coroutine());
    }

    private Vector3 GetMegaStompStartPosition()
    {
        var megaStompStartPosition =
            new Vector3(_brain.Target.position.x, _megaStompStartPosition.position.y, 0);
        _megaStompStartTeleportPosition = megaStompStartPosition;
        return megaStompStartPosition;
    }

    private void FlipTowardsCharacter()
    {
        // Uses the same facing rule as the dash, but looks up its own BGCharacter on every call.
        var grandmaster = GetComponent<BGCharacter>();
        var character = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
        if ((transform.position.x < character.transform.position.x && !grandmaster.IsFacingRight) ||
            (transform.position.x > character.transform.position.x && grandmaster.IsFacingRight))
        {
            grandmaster.Flip();
        }
    }
    
    public void SetAttackTimes(float telegraphTime, float attackTime)
    {
        _timeLengthTelegraphAttackTime = telegraphTime;
    }
    
    public override void OnExitState()
    {
        base.OnExitState();
        // This does not disable the damage collider; OnRestart does.
        _megaStompTweenSequence?.Kill();
        StopAllCoroutines();
        _isAttacking = false;
        Helpers.ResetParameters(_animator);
    }
    
    protected virtual void OnRestart()
    {
        _change = 0;
        _megaStompTweenSequence?.Kill();
        _isAttacking = false;
        _megaStompDamageCollider.SetActive(false);
        _megaStompPFX.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }
    
    protected virtual void OnEnable()
    {
        _grandmasterWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _grandmasterWrapper.OnRestartEvent -= OnRestart;
    }
}
