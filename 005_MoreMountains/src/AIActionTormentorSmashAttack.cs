/*
 * Runs the boss's smash attack as a timed sequence while its AI state is active. PerformAction
 * starts one coroutine per visit, and the _isAttacking flag stops repeat calls from stacking
 * coroutines. The coroutine faces the player, then plays the telegraph, the smash and idle
 * animations with sounds, waiting between each step. It then hands control back to the
 * "SelectAttack" state. Leaving the state or a boss restart cancels the sequence and clears the
 * flag so the next visit can attack again.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class AIActionTormentorSmashAttack : AIAction
{
    [Header("References")]

    [SerializeField]
    protected AITormentorBoss _tormentorWrapper = default;
    [SerializeField]
    protected Animator _animator = default;
    /// <summary>
    /// Pause after the Idle trigger before returning to attack selection. With the defaults, the
    /// whole sequence lasts 1 + 2 + 1 = 4 seconds.
    /// </summary>
    [SerializeField] protected float _finishSmashAttackAnimationTime = 1f;

    protected float _attackTimeLength = 2f;
    protected float _timeLengthTelegraphAttackTime = 1f;

    /// <summary>
    /// True from the start of the coroutine until it finishes, the state is exited or the boss
    /// restarts.
    /// </summary>
    protected bool _isAttacking;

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

    public virtual void FinishSmashAttack()
    {
        StopAllCoroutines();
        _isAttacking = false;
        _animator.SetTrigger("Idle");
        // Clearing the flag and stopping coroutines before the transition keeps a stale sequence
        // from firing triggers in the next state.
        _brain.TransitionToState("SelectAttack");
    }
    protected void StartAttack()
    {
        if (_isAttacking)
        {
            return;
        }

        _isAttacking = true;
        StartCoroutine(Attack_Coroutine());
    }

    /// <summary>
    /// Overrides the telegraph and smash waits. A new value takes effect at the next wait the
    /// coroutine reaches.
    /// </summary>
    public void SetAttackTimes(float telegraphTime, float attackTime)
    {
        _timeLengthTelegraphAttackTime = telegraphTime;
        _attackTimeLength = attackTime;
    }
    protected virtual IEnumerator Attack_Coroutine()
    {
        // Facing is set once at the start, so the smash keeps its direction even if the player
        // moves during the telegraph.
        _tormentorWrapper.FacePlayer();

        _animator.SetTrigger("SmashTelegraph");
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("tormentor_charge_charging_and_hammer_wave", this.gameObject);
        }
        
        yield return new WaitForSeconds(_timeLengthTelegraphAttackTime);
        _animator.SetTrigger("Smash");
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("tormentor_hammer_swing", this.gameObject);
        }
        
        yield return new WaitForSeconds(_attackTimeLength);
        _animator.SetTrigger("Idle");
        yield return new WaitForSeconds(_finishSmashAttackAnimationTime);
        FinishSmashAttack();
    }

    public override void OnExitState()
    {
        base.OnExitState();
        // Stops a sequence that is still running so its later triggers and FinishSmashAttack
        // cannot fire after the brain has moved on, then clears every animator parameter.
        StopAllCoroutines();
        _isAttacking = false;
        Helpers.ResetParameters(_animator);
    }

    protected virtual void OnRestart()
    {
        // Clears the base action's _change counter along with the attack flag, so a restarted
        // fight begins from a clean state.
        _change = 0;
        _isAttacking = false;
    }

    protected virtual void OnEnable()
    {
        // Subscribing while enabled and unsubscribing in OnDisable keeps a disabled action from
        // reacting to boss restarts.
        _tormentorWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _tormentorWrapper.OnRestartEvent -= OnRestart;
    }
}
