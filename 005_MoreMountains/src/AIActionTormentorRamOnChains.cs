/*
 * Runs a ram while the player is on the chains. After a fixed telegraph, the boss tweens
 * horizontally toward whichever side marker faces the target, then shakes the camera. It then sets
 * the animator back to Idle and sends the brain to GoDownFromChains. Unlike the ground ram, it has
 * no distance check and picks its own direction from positions at ram time rather than from a
 * setter. Leaving the state kills the DOTween sequence and stops the coroutines, so an interrupted
 * ram stops moving and drops its pending waits.
 */
using System.Collections;
using DG.Tweening;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionTormentorRamOnChains : AIAction
{
    [Header("References")]
    [SerializeField] private AITormentorBoss _tormentorWrapper;
    [SerializeField] private AIActionTormentorSelectAttack _selectAttack;
    [SerializeField] private Animator _animator;
    [SerializeField] private Transform _rightSideRamPosition;
    [SerializeField] private Transform _leftSideRightPosition;
    [SerializeField] private Transform _ramOffsetPosition;

    [Header("Settings")]
    [SerializeField] private float _ramMovementSpeed = 4f;
    [SerializeField] private float _telegraphTime = 0.5f;
    [SerializeField] private float _recoveringTime = 0.5f;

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

    private void FinishRecovering()
    {
        StopAllCoroutines();
        _isAttacking = false;
        // Clears any pending selection in the select action before the boss leaves the chains.
        _selectAttack.ResetSelectedAttack();
        _brain.TransitionToState("GoDownFromChains");
    }
    
    private void StartAttack()
    {
        if (_isAttacking) return;
        _isAttacking = true;
            
        StartCoroutine(Ram_Coroutine());
    }
    
    private IEnumerator Ram_Coroutine()
    {
        _tormentorWrapper.FacePlayer();
        _animator.SetTrigger("RamAttackTelegraph");
        // Fixed time with no stage modifier, unlike the ground ram.
        yield return new WaitForSeconds(_telegraphTime);
        _animator.ResetTrigger("RamAttackTelegraph");
        _animator.SetTrigger("RamAttack");
            
        float facingSide = 0f;
        Vector3 targetDestination;

        // Direction is read after the telegraph, so it reflects where the target stands once the
        // wait ends.
        if (IsRightDirection())
        {
            facingSide = Mathf.Abs(_rightSideRamPosition.position.x - transform.position.x);
            targetDestination = _rightSideRamPosition.position;
        }
        else
        {
            facingSide = Mathf.Abs(_leftSideRightPosition.position.x - transform.position.x);
            targetDestination = _leftSideRightPosition.position;
        }

        // Duration grows with distance: 8 units at the default speed of 4 take 2 seconds.
        float persecutionDuration = facingSide / _ramMovementSpeed;

        Vector3 distanceOffsetVector = transform.position - _ramOffsetPosition.position;
        // The end x is offset by the boss-to-marker gap, and y and z are kept, so the move stays
        // horizontal.
        Vector3 finalTargetPosition = new Vector3(targetDestination.x + distanceOffsetVector.x, transform.position.y, transform.position.z);
        
        _ramTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);
        _ramTweenSequence.Append(transform.DOMove(finalTargetPosition, persecutionDuration).SetEase(Ease.InSine).SetUpdate(UpdateType.Fixed)
            .OnComplete(() => { StartCoroutine(Recovering_Coroutine()); }));
    }

    private bool IsRightDirection()
    {
        // Boss at x 1 and target at x 5 give true, ramming right; equal x counts as left.
        if (transform.position.x < _brain.Target.position.x)
        {
            return true;
        }

        return false;
    }

    private IEnumerator Recovering_Coroutine()
    {
        _tormentorWrapper.CameraShake();
        yield return new WaitForSeconds(_recoveringTime);
        _animator.ResetTrigger("RamAttackTelegraph");
        _animator.ResetTrigger("RamAttack");
        // Idle is set here where the ground ram uses its end animation, and this recovery plays no
        // impact sound.
        _animator.SetTrigger("Idle");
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
