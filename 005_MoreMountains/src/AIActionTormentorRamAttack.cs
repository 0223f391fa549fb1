/*
 * Runs the boss's ground ram. After a telegraph shortened by stage, it tweens the boss
 * horizontally to the side marker chosen through SetDirection. It then shakes the camera, plays
 * the end animation and waits out a recovery before handing control back to SelectAttack. If the
 * target is closer than the minimum ram distance, the ram is skipped and the select-attack action
 * is asked to stomp instead. The move runs as a DOTween sequence on the fixed update, which
 * OnExitState kills together with the coroutines, so leaving the state stops the ram midway.
 */
using System.Collections;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionTormentorRamAttack : AIAction
{
    [Header("References")]
    [SerializeField] private AITormentorBoss _tormentorWrapper;
    [SerializeField] private AIActionTormentorSelectAttack _selectAttack;
    [SerializeField] private Animator _animator;
    [SerializeField] private Transform _rightSideRamPosition;
    [SerializeField] private Transform _leftSideRightPosition;
    [SerializeField] private Transform _ramOffsetPosition;
    [SerializeField] private RamSidesTrigger[] _ramTriggers;

    [SerializeField] private float _ramMovementSpeed = 1f;
    [SerializeField] private float _telegraphTimeLength = 1f;
    [SerializeField] private float _telegraphTimeLengthModifier = 0f;
    [SerializeField] private float _recoveringTimeLength = 1f;
    /// <summary>
    /// Seconds cut from the recovery per stage; with the defaults, stage 2 recovers for 1 - 2 ×
    /// 0.15 = 0.7 seconds after the fixed 1 second impact pause.
    /// </summary>
    [SerializeField] private float _recoveringTimeLengthModifier = 0.15f;
    /// <summary>
    /// Horizontal gap below which StartAttack stomps instead of ramming.
    /// </summary>
    [SerializeField] private float _minDistanceToRam = 3f;
    
    private bool _rightDirection;
    private bool _isAttacking;

    private Sequence _ramTweenSequence;
     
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

    public void SetDirection(bool rightDirection)
    {
        _rightDirection = rightDirection;
    }

    public void FinishRecovering()
    {
        StopAllCoroutines();
        _isAttacking = false;
        // Clears the select action's pending choice so its next visit picks a fresh attack instead
        // of executing the old one.
        _selectAttack.ResetSelectedAttack();
        _brain.TransitionToState("SelectAttack");
        RestartSideTriggers();
    }

    public void RestartSideTriggers()
    {
        for (int i = 0; i < _ramTriggers.Length; i++)
        {
            _ramTriggers[i].Restart();
        }
    }
    
    private void StartAttack()
    {
        // Only the first PerformAction call in a visit starts the ram or the stomp hand-off.
        if (_isAttacking) return;
        _isAttacking = true;

        // Example: boss at x 0 and target at x 2.5 give 2.5 < 3, so the boss stomps in place
        // instead.
        if (Mathf.Abs(_brain.Target.position.x - transform.position.x) < _minDistanceToRam)
        {
            _selectAttack.DoStompAttack();
        }
        else
        {
            StartCoroutine(Ram_Coroutine());
        }
    }
    
    private IEnumerator Ram_Coroutine()
    {
        _tormentorWrapper.FacePlayer();

        _animator.SetTrigger("RamAttackTelegraph");
        // With the default modifier of 0, the telegraph stays at 1 second at every stage.
        yield return new WaitForSeconds(_telegraphTimeLength - (_tormentorWrapper.CurrentStage * _telegraphTimeLengthModifier));
        _animator.ResetTrigger("RamAttackTelegraph");
        _animator.SetTrigger("RamAttack");

        float facingSide = 0f;
        Vector3 targetDestination;
        
        if (_rightDirection)
        {
            // facingSide is the horizontal distance to the chosen marker and is used only to time
            // the move.
            facingSide = Mathf.Abs(_rightSideRamPosition.position.x - transform.position.x);
            targetDestination = _rightSideRamPosition.position;
        }
        else
        {
            facingSide = Mathf.Abs(_leftSideRightPosition.position.x - transform.position.x);
            targetDestination = _leftSideRightPosition.position;
        }

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("tormentor_charge_attack", gameObject);
        }

        // Keeps the same average speed whatever the distance: 6 units at speed 1 take 6 seconds.
        float persecutionDuration = facingSide / _ramMovementSpeed;

        // Shifts the end point by the x gap between the boss and the offset marker: boss at 0,
        // marker at 1 and side marker at 8 give 8 + (0 - 1) = 7. Y and z are kept, so the ram is
        // purely horizontal.
        Vector3 distanceOffsetVector = transform.position - _ramOffsetPosition.position;
        Vector3 finalTargetPosition = new Vector3(targetDestination.x + distanceOffsetVector.x, transform.position.y, transform.position.z);
        
        _ramTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);
        // Recovery starts from the tween's completion callback, so it begins only once the boss
        // reaches the end point.
        _ramTweenSequence.Append(transform.DOMove(finalTargetPosition, persecutionDuration).SetEase(Ease.InSine).SetUpdate(UpdateType.Fixed)
            .OnComplete(() => { StartCoroutine(Recovering_Coroutine()); }));
    }

    private IEnumerator Recovering_Coroutine()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("tormentor_charge_impact", gameObject);
        }
            
        _tormentorWrapper.CameraShake();
        
        // Fixed 1 second impact pause before the end animation, not scaled by stage.
        yield return new WaitForSeconds(1f);
        
        _animator.ResetTrigger("RamAttackTelegraph");
        _animator.ResetTrigger("RamAttack");
        _animator.SetTrigger("RamAttackEnd");
        
        yield return new WaitForSeconds(_recoveringTimeLength - (_tormentorWrapper.CurrentStage * _recoveringTimeLengthModifier));

        FinishRecovering();
    }
    
    public override void OnExitState()
    {
        base.OnExitState();
        _ramTweenSequence.Kill();
        StopAllCoroutines();
        _isAttacking = false;
        _animator.ResetTrigger("RamAttackTelegraph");
        _animator.ResetTrigger("RamAttack");
    }

    protected void OnRestart()
    {
        _change = 0;
        _isAttacking = false;
        RestartSideTriggers();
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
