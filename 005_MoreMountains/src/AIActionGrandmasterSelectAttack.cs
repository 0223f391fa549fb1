/*
 * Chooses the boss's next melee attack from a per-stage list. Each pass reads the entry at
 * _attacksSequenceIndex for the current stage, gives that attack its telegraph time and moves the
 * brain to its state. After the last entry, a flag sends the next pass to "TransitionToSummoning"
 * instead, and the index starts again at 0. The dash and mega stomp actions return to
 * "SelectAttack" when they finish, which closes the loop.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// Marked serializable so each stage's attack array can be edited in the inspector. The list
/// position matches AIGrandmasterBoss.CurrentStage, so the list needs an entry for every stage
/// reached.
/// </summary>
[System.Serializable]
public class GrandmasterStageAttacksSequence
{
    public GrandmasterAttacks[] AttacksSequence;
}

public class AIActionGrandmasterSelectAttack : AIAction
{
    [Header("References")] [SerializeField]
    private AIGrandmasterBoss _AIGrandmasterWrapper;

    [SerializeField] private AIActionDashAttack _dashAttack;
    [SerializeField] private AIActionMegaStompAttack _megaStompAttack;
    [Space] [Header("Attacks sequence")] [SerializeField]
    private Animator _animator;

    [SerializeField] private List<GrandmasterStageAttacksSequence> AttacksSequenceInStage;
    private int _attacksSequenceIndex = 0;
    private bool _goToSummoningPosition;

    [Header("Attacks telegraph time")] [SerializeField]
    private float _dashTelegraphTimeLength = 1;

    [SerializeField] private float _dashModifierTelegraphTimeLength = 0.25f;
    [SerializeField] private float _megaStompTelegraphTimeLength = 1;
    [SerializeField] private float _megaStompModifierTelegraphTimeLength = 0.25f;

    protected override void Initialization()
    {
        base.Initialization();
    }


    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            // The flag is read before Attack clears it, so a summoning pass does not advance the
            // index. Example with [Dash, MegaStomp]: Dash moves the index to 1; MegaStomp moves it
            // to 2, which reaches the length, so the flag is set and the index goes back to 0; the
            // next pass is summoning, then Dash again.
            bool summoning = _goToSummoningPosition;
            Attack();
            if (!summoning)
            {
                SelectNextAttack();
            }
        }

        base.PerformAction();
    }

    /// <summary>
    /// This does not clear a pending summoning flag.
    /// </summary>
    public void NextStage()
    {
        _attacksSequenceIndex = 0;
    }

    public void SelectNextAttack()
    {
        _attacksSequenceIndex++;
        if (_attacksSequenceIndex >= AttacksSequenceInStage[_AIGrandmasterWrapper.CurrentStage].AttacksSequence.Length)
        {
            _goToSummoningPosition = true;
            _attacksSequenceIndex = 0;
        }
    }

    private void Attack()
    {
        if (_goToSummoningPosition)
        {
            _goToSummoningPosition = false;
            _brain.TransitionToState("TransitionToSummoning");
            return;
        }

        var attack = AttacksSequenceInStage[_AIGrandmasterWrapper.CurrentStage].AttacksSequence[_attacksSequenceIndex];
        float telegraphTime = 0;
        // An attack value other than Dash or MegaStomp sets nothing and triggers no transition.
        switch (attack)
        {
            case GrandmasterAttacks.Dash:
                // The telegraph gets shorter at each stage. Example: base 1, modifier 0.25 and
                // stage 2 give 1 - 0.5 = 0.5 seconds.
                telegraphTime = _dashTelegraphTimeLength -
                                (_AIGrandmasterWrapper.CurrentStage * _dashModifierTelegraphTimeLength);
                _dashAttack.SetTelegraphTime(telegraphTime);
                _brain.TransitionToState("DashAttack");
                break;

            case GrandmasterAttacks.MegaStomp:
                telegraphTime = _megaStompTelegraphTimeLength -
                                (_AIGrandmasterWrapper.CurrentStage * _megaStompModifierTelegraphTimeLength);
                _megaStompAttack.SetTelegraphTime(telegraphTime);
                _brain.TransitionToState("MegaStompAttack");
                break;
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        StopAllCoroutines();
    }

    protected void OnRestart()
    {
        Helpers.ResetParameters(_animator);
        StopAllCoroutines();
        _attacksSequenceIndex = 0;
        _change = 0;
    }

    protected virtual void OnEnable()
    {
        _AIGrandmasterWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _AIGrandmasterWrapper.OnRestartEvent -= OnRestart;
    }
}
