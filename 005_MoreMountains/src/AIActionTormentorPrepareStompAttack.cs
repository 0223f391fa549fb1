/*
 * Puts the boss into a stomp wind-up. It raises fly speed to the stomp speed and plays the
 * telegraph animation. Then it checks each frame until the boss has stayed horizontally over the
 * target long enough. Once locked, it restores the speed, passes the telegraph and attack
 * durations it was given to the stomp action and switches the brain to StompAttack. The boss
 * wrapper's restart event and leaving the state both clear the lock timer and the attacking flag,
 * so the next entry starts fresh.
 */
using System.Collections;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionTormentorPrepareStompAttack : AIAction
{
    [Header("References")]
    [SerializeField] private AITormentorBoss _tormentorWrapper;
    [SerializeField] private AIActionTormentorStomp _stompAction;
    [SerializeField] private Animator _animator;
    [SerializeField] private CharacterFly _characterFly;


    [Header("Settings")]
    [SerializeField] private float _stompSpeed = 2f;
    [SerializeField] private float _lockTargetDistance = 0.3f;
    /// <summary>
    /// Seconds the boss must stay within the lock distance without a break; with 1, a target held
    /// 0.2 units away for 60 frames at 60 fps locks on the last frame.
    /// </summary>
    [SerializeField] private float _lockTargetTime = 1f;    
    
    private bool _isAttacking;
    private float _originalSpeed;
    
    /// <summary>
    /// Only stored here and handed to the stomp action on lock; both stay at 1 until SetAttackTimes
    /// is called.
    /// </summary>
    private float _telegraphTimeLength = 1f;
    private float _attackTimeLength = 1f;
    private float _lockTimer;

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
        _attackTimeLength = attackTime;
    }

    public void FinishPreparingStompAttack()
    {
        StopAllCoroutines();
        _isAttacking = false;
        _characterFly.FlySpeed = _originalSpeed;
        _stompAction.SetAttackTimes(_telegraphTimeLength, _attackTimeLength);
        _brain.TransitionToState("StompAttack");
        _lockTimer = 0f;
    }
    
    private void StartAttack()
    {
        // PerformAction can run again while the state is active, so only the first call in a visit
        // saves the speed and starts the wait.
        if (_isAttacking) return;
        _isAttacking = true;

        // The speed saved here is what FinishPreparingStompAttack and OnExitState put back.
        _originalSpeed = _characterFly.FlySpeed;
        _characterFly.FlySpeed = _stompSpeed;
        _animator.ResetTrigger("Idle");
        _animator.SetTrigger("MegaStompTelegraph");
        
        StartCoroutine(Target_Locked());
    }

    private IEnumerator Target_Locked()
    {
        while (_isAttacking)
        {
            // Only the x gap counts, so height is ignored; a gap of 0.3 or more sets the timer
            // back to zero, so the lock needs unbroken time.
            if (Mathf.Abs(transform.position.x - _brain.Target.position.x) < _lockTargetDistance)
            {
                _lockTimer += Time.deltaTime;
            }
            else
            {
                _lockTimer = 0f;
            }

            // FinishPreparingStompAttack clears _isAttacking and stops coroutines, so this loop
            // ends right after the lock.
            if (_lockTimer >= _lockTargetTime)
            {
                FinishPreparingStompAttack();
            }
            
            yield return null;
        }
    }
    
    public override void OnExitState()
    {
        base.OnExitState();
        _stompTweenSequence.Kill();
        StopAllCoroutines();
        _isAttacking = false;
        _characterFly.FlySpeed = _originalSpeed;
        _lockTimer = 0f;
    }

    protected void OnRestart()
    {
        _change = 0;
        _lockTimer = 0f;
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
