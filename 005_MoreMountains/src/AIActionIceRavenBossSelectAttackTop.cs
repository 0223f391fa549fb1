/*
 * Chooses and launches the Ice Raven boss's next attack in the top phase. Each time the brain
 * enters this state, Attack reads the entry at _attacksSequenceIndex from the sequence for the
 * wrapper's CurrentStage. It sets up either the dash action or the ice-wave action and moves the
 * brain to that attack's state. SelectNextAttack then advances the index, wrapping to zero. The
 * index is shared across stages and is reset by ResetStage or by the wrapper's restart event.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionIceRavenBossSelectAttackTop : AIAction
{
    #region Variables


    [Header("References")]
    [SerializeField] private AIIceRavenBoss _iceRavenWrapper;
    [SerializeField] private AIActionRavenBossTopDashAttack _actionDashAttack;
    [SerializeField] private AIActionRavenBossIceSpikesWaveAttack _actionIceWaveAttack;
    [SerializeField] private Animator _animator;
    [Header("Positions")]
    [SerializeField] private Transform[] _iceWaveAttackPositions;

    [Space]
    [Header("Attacks sequence")]
    [SerializeField] private List<IceRavenBossTopStageAttacksSequence> _attacksSequenceInStage;


    [Header("Attacks Times")]
    [SerializeField] private float _dashAttackTimeLenght = 5;
    [SerializeField] private float _dashAttacktelegraphTime = 1.5f;

    [SerializeField] private float _dashAttackDifficultyTimeLenghtModifier = 0.35f;
    [SerializeField] private float _dashAttackDifficultyTelegraphTimeModifier = 0.35f;

    [SerializeField] private float _waveAttackTime = 2.0f;
    private float _speed = 1;




    [SerializeField] private float _topPhaseIntroTime = 3.0f;


    private Sequence _dashTweenSequence;
    private Sequence _goToStartPositionTweenSequence;
    private Coroutine _moveToStartPositionCoroutine;

    private int _attacksSequenceIndex;




    #endregion

    /// <summary>
    /// Called on Initialization
    /// </summary>
    protected override void Initialization()
    {
        base.Initialization();
    }


    /// <summary>
    /// Called when the brain enters this action
    /// </summary>
    public override void PerformAction()
    {

        if (CanPerformAction())
        {
            // Attack runs before SelectNextAttack, so the index names the attack just launched
            // until the next line moves it on.
            Attack();
            SelectNextAttack();
        }
        base.PerformAction();

    }

    public void ResetStage()
    {
        _attacksSequenceIndex = 0;  
    }

    /// <summary>
    /// Selects the next attack from list 
    /// </summary>
    public void SelectNextAttack()
    {
        _attacksSequenceIndex++;
        // Wraps to zero once the index reaches the current stage's length; with three attacks, 2
        // becomes 3 and then 0.
        _attacksSequenceIndex = _attacksSequenceIndex >= _attacksSequenceInStage[_iceRavenWrapper.CurrentStage].AttacksSequence.Length ? 0 : _attacksSequenceIndex; 
    }

    private void Attack()
    {
        var attackData = _attacksSequenceInStage[_iceRavenWrapper.CurrentStage].AttacksSequence[_attacksSequenceIndex]; 

        var attack = attackData.RavenAttack;
        // An entry that may play only once and already has is skipped by advancing the index and
        // trying again with the following entry.
        if(!attackData.CanPlay())
        {
            SelectNextAttack();
            Attack();
            return; 
        }

        // Set before dispatch, so a PlayOnlyOnce entry is refused on every later visit until
        // Played is cleared.
        attackData.Played = true; 

        float attackTimeLenght = 0;
        float telegraphTime = 0; 

        switch (attack)
        {
            case IceRavenBossTopAttacks.Dash:
                // Each stage shortens the dash; with the default values, stage 2 gives a length of
                // 5 - 2 * 0.35 = 4.3 seconds and a telegraph of 1.5 - 2 * 0.35 = 0.8 seconds.
                attackTimeLenght = _dashAttackTimeLenght - _iceRavenWrapper.CurrentStage * _dashAttackDifficultyTimeLenghtModifier;
                telegraphTime = _dashAttacktelegraphTime - _iceRavenWrapper.CurrentStage * _dashAttackDifficultyTelegraphTimeModifier;
                _actionDashAttack.SetTimeLength(attackTimeLenght, telegraphTime);
                _brain.TransitionToState("AttackTopDash");
                break;
            case IceRavenBossTopAttacks.IceWave:
                {
                    if (_iceRavenWrapper.CurrentPosition == AIIceRavenBoss.RavenBossPosition.Left) //From left to right
                    {

                        // From the left, the wave camps at the first point of the dash action's
                        // left path and uses the wave positions in their given order.
                        _actionIceWaveAttack.SetCampPosition(_actionDashAttack.pathFromLeft[0].position); 

                        _actionIceWaveAttack.SetWaveAttackSettings(_iceWaveAttackPositions, true);
                    }
                    else //From right to left
                    {
                        _actionIceWaveAttack.SetCampPosition(_actionDashAttack.pathFromRight[0].position);

                        // From the right only two points are passed, the last wave position and
                        // then the first, with the direction flag false.
                        _actionIceWaveAttack.SetWaveAttackSettings(
                            new Transform[]{ _iceWaveAttackPositions[_iceWaveAttackPositions.Length-1], _iceWaveAttackPositions[0]}, false
                            );
                    }
                    _actionIceWaveAttack.SetAttackOnTopPhase(_waveAttackTime);
                    _brain.TransitionToState("IceSpikesWaveAttack");
                }
                break;

        }


    }

    IEnumerator FinishWaveAttack(float time)
    {
        yield return new WaitForSeconds(time);
    }

    /// <summary>
    /// Called when the brain exits this action
    /// </summary>
    public override void OnExitState()
    {
        base.OnExitState();
    }

    protected void OnRestart()
    {
        StopAllCoroutines();
     
        // A restart sends the sequence back to its first attack and also stops any coroutines
        // started by this component.
        _attacksSequenceIndex = 0;
        _change = 0;
    }

    protected virtual void OnEnable()
    {
        _iceRavenWrapper.OnRestartEvent += OnRestart;

    }


    protected virtual void OnDisable()
    {
        _iceRavenWrapper.OnRestartEvent -= OnRestart;
    }


}
