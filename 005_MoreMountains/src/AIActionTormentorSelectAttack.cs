/*
 * Chooses the boss's next attack from a per-stage list and routes the brain to it. When the action
 * may run, it first checks whether the player is on the chains; if so, it sets stomp timings and
 * sends the boss to follow them there. Otherwise selection takes two visits. The first picks the
 * current entry, skipping spent once-only ones, and for smash variants sends the boss to chase
 * until within range. On the next visit the stored choice runs, with telegraph and attack times
 * shortened by stage. Other actions call ResetSelectedAttack, DoStompAttack and NextStage to steer
 * this cycle.
 */
using System.Collections.Generic;
using System;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

[Serializable]
public class TormentorStageAttacksSequence
{
    /// <summary>
    /// One step of a stage's sequence. Played is set when the step is chosen and cleared only by
    /// OnRestart, so with PlayOnlyOnce a step runs once per fight.
    /// </summary>
    [Serializable]
    public class AttacksPair
    {
        public TormentorArenaAttacks Attack;
        public bool PlayOnlyOnce;
        public bool Played;

        public bool CanPlay()
        {
            // False only for a once-only step that has already been chosen.
            if (PlayOnlyOnce && Played) return false;
            
            return true;
        }
    }
    
    /// <summary>
    /// Steps are taken in order, wrapping to the first after the last.
    /// </summary>
    public AttacksPair[] AttacksSequence;
}

public class AIActionTormentorSelectAttack : AIAction
{
    [Header("References")]
    [SerializeField] private AITormentorBoss _tormentorWrapper;
    [SerializeField] private AIActionTormentorSmashAttack _smashAttack;
    [SerializeField] private AIActionTormentorChargedSmashAttack _chargedSmashAttack;
    [SerializeField] private AIActionTormentorPrepareStompAttack _prepareStompAttack;
    [SerializeField] private AIActionTormentorBasicMovement _basicMovement;

    [Space, Header("Attacks distances")]
    [SerializeField] private float _smashDistance = 2f;
    /// <summary>
    /// Approach distance used only by ChargedSmash; the other smash variants close in to
    /// _smashDistance.
    /// </summary>
    [SerializeField] private float _superChargedSmashDistance = 5f;

    [Space, Header("Attacks time length")] 
    [SerializeField] private float _smashAttackTimeLength = 1f;
    [SerializeField] private float _smashStageModifierTimeLength;
    [SerializeField] private float _chargedSmashAttackTime = 1f;
    [SerializeField] private float _chargedSmashStageModifierTimeLength;
    [SerializeField] private float _stompAttackTime = 0.3f;
    [SerializeField] private float _stompModifierTimeLength;
    
    [Header("Attacks telegraph time")]
    [SerializeField] private float _smashTelegraphTime = 1f;
    /// <summary>
    /// Each modifier is subtracted once per stage number; with base 1 and modifier 1, stage 0
    /// telegraphs for 1 second and stage 1 for 0.
    /// </summary>
    [SerializeField] private float _smashStageModifierTelegraphTime = 1f;
    [SerializeField] private float _chargedSmashTelegraphTime = 1f;        
    [SerializeField] private float _chargedSmashModifierTelegraphTimeLength = 1f;        
    [SerializeField] private float _stompTelegraphTime = 1f;
    [SerializeField] private float _stompStageModifierTelegraphTime = 1f;
    
    
    
    
    [Space, Header("Attacks sequence")]
    [SerializeField] private Animator _animator;
    /// <summary>
    /// Indexed by the wrapper's CurrentStage, so it needs an entry for each stage number reached.
    /// </summary>
    [SerializeField] private List<TormentorStageAttacksSequence> _attacksSequenceInStage;
    
    private int _attacksSequenceIndex;
    /// <summary>
    /// True once the boss has been sent to close in, meaning the next visit should launch the
    /// stored attack rather than pick again.
    /// </summary>
    private bool _nextAttackSelected;
    private TormentorArenaAttacks _nextAttack;
    
    protected override void Initialization()
    {
        base.Initialization();
    }

    /// <summary>
    /// Perform the action
    /// </summary>
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            if (_tormentorWrapper.IsPlayerOnChains())
            {
                // The flag is cleared first so the next visit to this state picks a normal attack.
                _tormentorWrapper.SetPlayerOnChainsStatus(false);

                float newTime = _stompTelegraphTime - (_tormentorWrapper.CurrentStage * _stompStageModifierTelegraphTime);
                float attackTime = _stompAttackTime - (_tormentorWrapper.CurrentStage * _stompModifierTimeLength);
                _prepareStompAttack.SetAttackTimes(newTime, attackTime);

                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlaySound("tormentor_fly", gameObject);
                }
                
                _brain.TransitionToState("FollowToChains");
            }
            else
            {
                PrepareNextAttack();
            }
        }
        
        base.PerformAction();
    }

    public void DoStompAttack()
    {
        // Drops any pending choice so a later visit to SelectAttack picks afresh.
        ResetSelectedAttack();
        
        float newTime = _stompTelegraphTime - (_tormentorWrapper.CurrentStage * _stompStageModifierTelegraphTime);
        float attackTime = _stompAttackTime - (_tormentorWrapper.CurrentStage * _stompModifierTimeLength);
        _prepareStompAttack.SetAttackTimes(newTime, attackTime);
        
        _brain.TransitionToState("PreparingStompAttack");
    }
    
    /// <summary>
    /// Starts the new stage's list from its first step and drops any pending choice; Played flags
    /// are kept.
    /// </summary>
    public void NextStage()
    {
        _attacksSequenceIndex = 0;
        _nextAttackSelected = false;
    }

    public void ResetSelectedAttack()
    {
        _nextAttackSelected = false;
    }
    
    public void SelectNextAttack()
    {
        _attacksSequenceIndex++;
        // Example: with three steps, index 2 becomes 3 and wraps to 0.
        _attacksSequenceIndex = _attacksSequenceIndex >= _attacksSequenceInStage[_tormentorWrapper.CurrentStage].AttacksSequence.Length ? 0 : _attacksSequenceIndex;
    }

    private void PrepareNextAttack()
    {
        // Second visit: the boss has already closed in, so the stored attack is carried out.
        if (_nextAttackSelected)
        {
            Attack();
            return;
        }

        var nextAttackInSequence = _attacksSequenceInStage[_tormentorWrapper.CurrentStage].AttacksSequence[_attacksSequenceIndex];
        _nextAttack = nextAttackInSequence.Attack;

        // A spent step is skipped by advancing and trying the next one at once, in the same call.
        if (!nextAttackInSequence.CanPlay())
        {
            SelectNextAttack();
            PrepareNextAttack();
            return;
        }
        
        // Marked as played when chosen, before the boss has closed in.
        nextAttackInSequence.Played = true;
        
        switch (_nextAttack)
        {
            case TormentorArenaAttacks.Smash:
                _basicMovement.SetMinimumDistance(_smashDistance);
                _brain.TransitionToState("ChasePlayer");
                _nextAttackSelected = true;
                break;

            case TormentorArenaAttacks.ChargedSmash:
                _basicMovement.SetMinimumDistance(_superChargedSmashDistance);
                _brain.TransitionToState("ChasePlayer");
                _nextAttackSelected = true;
                break;
            
            // Approaches to the plain smash distance but, in Attack, uses the charged smash
            // timings and state.
            case TormentorArenaAttacks.CloseRangeChargedSmash:
                _basicMovement.SetMinimumDistance(_smashDistance);
                _brain.TransitionToState("ChasePlayer");
                _nextAttackSelected = true;
                break;

            
            // Stomp needs no approach, so it is launched in the same call.
            case TormentorArenaAttacks.Stomp:
                _nextAttackSelected = true;
                Attack();
                break;
        }
    }
    
    private void Attack()
    {
        // Cleared before launching so the next visit to this state picks a new step.
        _nextAttackSelected = false;
        
        float attackTime = 0f;
        float newTime = 0f;
        switch (_nextAttack)
        {
            case TormentorArenaAttacks.Smash:
                newTime = _smashTelegraphTime - (_tormentorWrapper.CurrentStage * _smashStageModifierTelegraphTime);
                attackTime = _smashAttackTimeLength - (_tormentorWrapper.CurrentStage * _smashStageModifierTimeLength);
                _smashAttack.SetAttackTimes(newTime, attackTime);
                _brain.TransitionToState("SmashAttack");
                break;

            case TormentorArenaAttacks.ChargedSmash:
                newTime = _chargedSmashTelegraphTime - (_tormentorWrapper.CurrentStage * _chargedSmashModifierTelegraphTimeLength);
                attackTime = _chargedSmashAttackTime - (_tormentorWrapper.CurrentStage * _chargedSmashStageModifierTimeLength);
                _chargedSmashAttack.SetAttackTimes(newTime, attackTime);
                _brain.TransitionToState("ChargedSmashAttack");
                break;
            
            case TormentorArenaAttacks.CloseRangeChargedSmash:
                newTime = _chargedSmashTelegraphTime - (_tormentorWrapper.CurrentStage * _chargedSmashModifierTelegraphTimeLength);
                attackTime = _chargedSmashAttackTime - (_tormentorWrapper.CurrentStage * _chargedSmashStageModifierTimeLength);
                _chargedSmashAttack.SetAttackTimes(newTime, attackTime);
                _brain.TransitionToState("ChargedSmashAttack");
                break;
            
            case TormentorArenaAttacks.Stomp:
                newTime = _stompTelegraphTime - (_tormentorWrapper.CurrentStage * _stompStageModifierTelegraphTime);
                attackTime = _stompAttackTime - (_tormentorWrapper.CurrentStage * _stompModifierTimeLength);
                _prepareStompAttack.SetAttackTimes(newTime, attackTime);
                _brain.TransitionToState("PreparingStompAttack");
                break;
        }
        
        // The index moves on only once an attack is launched, so an abandoned approach leaves the
        // same step to be looked at on the next pick.
        SelectNextAttack();
    }

    public override void OnExitState()
    {
        base.OnExitState();
    }
    
    /// <summary>
    /// Sets the selection up for a fresh fight: every Played flag is cleared, and the sequence
    /// restarts at step 0 of the current stage.
    /// </summary>
    protected void OnRestart()
    {
        Helpers.ResetParameters(_animator);
        
        foreach (var attacksSequence in _attacksSequenceInStage)
        {
            foreach (var AttacksPair in attacksSequence.AttacksSequence)
            {
                AttacksPair.Played = false;
            }
        }
        
        StopAllCoroutines();
        _attacksSequenceIndex = 0;
        _nextAttackSelected = false;
        _change = 0;
    }
    
    protected virtual void OnEnable()
    {
        // Subscribed only while enabled, matching the unsubscribe in OnDisable, so restarts reach
        // this action only while it is active.
        _tormentorWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _tormentorWrapper.OnRestartEvent -= OnRestart;
    }
}
