/*
 * Picks the next summoned attack from a sequence set per stage, using the boss's current stage to
 * choose the sequence. Except for the combined attack, it hands the matching action its attack
 * length and a telegraph time that shortens each stage, then moves the brain to that attack's
 * state. PerformAction calls Attack before SelectNextAttack, so the current index is used first
 * and then advanced, wrapping within the current stage's sequence. NextStage and the restart event
 * both reset the index to 0.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;

public class AIActionSelectSummonedAttack : AIAction
{
    [Header("References")]
    [SerializeField] private AIGrandmasterBoss _AIGrandmasterWrapper;

    [SerializeField] private AIActionLasersSummonedAttack _laserSummonedAttack;

    [SerializeField] private AIActionMeteorSummonedAttack _meteorSummonedAttack;

    [SerializeField] private AIActionProjectilesAttack _projectilesSummonedAttack;

    [Header("Attacks telegraph time")]

    [Header("Meteor Attack")]
    [SerializeField] private float _meteorAttackTimeLength =20;

    [SerializeField] private float _meteorTelegraphTimeLength = 1;

    [SerializeField] private float _meteorModifierTelegraphTimeLength = 0.25f;

    [Header("Lasers Attack")]
    [SerializeField] private float _lasersAttackTimeLength = -1;

    [SerializeField] private float _lasersTelegraphTimeLength = 1;

    [SerializeField] private float _lasersModifierTelegraphTimeLength = 0.25f;

    [Header("Projectiles Attack")]
    [SerializeField] private float _projectilesTelegraphTimeLength = 1;

    [SerializeField] private float _projectilesAttackTimeLength = 20;

    [SerializeField] private float _projectilesModifierTelegraphTimeLength = 0.25f;


    [Space]

    [Header("Attacks sequence")]
    [SerializeField] private Animator _animator;

    /// <summary>
    /// One entry per stage, indexed by CurrentStage. Every stage the boss can reach needs an entry
    /// with a non-empty sequence.
    /// </summary>
    [SerializeField] private List<GrandmasterSummonedStageAttacksSequence> _attacksSequenceInStage;

    /// <summary>
    /// This is the position within the current stage's sequence, not the stage number.
    /// </summary>
    private int _attacksSequenceIndex;

    #region init
    protected override void Initialization()
    {
        base.Initialization();
    }
    #endregion

    #region State Logic
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            Attack();
            SelectNextAttack();
        }

        base.PerformAction();
    }

    /// <summary>
    /// Resetting the index keeps it valid when the new stage's sequence is shorter than the old
    /// one.
    /// </summary>
    public void NextStage()
    {
        _attacksSequenceIndex = 0;
    }

    public void SelectNextAttack()
    {
        _attacksSequenceIndex++;

        // The index wraps against the current stage's sequence length. With 3 attacks the order is
        // 0, 1, 2, 0, and so on.
        if (_attacksSequenceIndex >= _attacksSequenceInStage[_AIGrandmasterWrapper.CurrentStage].AttacksSequence.Length)
        {
            _attacksSequenceIndex = 0;
        }
    }

    private void Attack()
    {
        // Attack reads the index before SelectNextAttack advances it, so the first PerformAction
        // after a reset plays element 0.
        GrandmasterSummonedAttacks attack = _attacksSequenceInStage[_AIGrandmasterWrapper.CurrentStage].AttacksSequence[_attacksSequenceIndex];
        float currentTelegraphTime = 0;
        switch (attack)
        {
            case GrandmasterSummonedAttacks.MeteorStrike:
                // The telegraph shrinks by a fixed step per stage. With the defaults, stage 2
                // gives 1 − 2 × 0.25 = 0.5 s, and stage 4 gives 0.
                currentTelegraphTime = _meteorTelegraphTimeLength - _AIGrandmasterWrapper.CurrentStage * _meteorModifierTelegraphTimeLength;
                _meteorSummonedAttack.SetTimeLenght(_meteorAttackTimeLength, currentTelegraphTime);
                _brain.TransitionToState("MeteorSummonAttack");
                break;
            case GrandmasterSummonedAttacks.Laser:
                currentTelegraphTime = _lasersTelegraphTimeLength - _AIGrandmasterWrapper.CurrentStage * _lasersModifierTelegraphTimeLength;


                _laserSummonedAttack.SetTimeLenght(_lasersAttackTimeLength, currentTelegraphTime);
                _brain.TransitionToState("LaserSummonedAttack");
                break;
            case GrandmasterSummonedAttacks.Projectiles:
                currentTelegraphTime = _projectilesTelegraphTimeLength - _AIGrandmasterWrapper.CurrentStage * _projectilesModifierTelegraphTimeLength;

                // The 20 s default is positive, so the projectiles action accepts both values. A
                // value of zero or less would leave its previous settings in place.
                _projectilesSummonedAttack.SetTimeLenght(_projectilesAttackTimeLength, currentTelegraphTime);
                _brain.TransitionToState("ProjectilesSummonedAttack");
                break;
            case GrandmasterSummonedAttacks.LasersAndProjectiles:
                currentTelegraphTime = _projectilesTelegraphTimeLength - _AIGrandmasterWrapper.CurrentStage * _projectilesModifierTelegraphTimeLength;
                _brain.TransitionToState("LasersAndProjectilesSummonedAttack");
                break;

        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
    }

    #endregion

    #region Listeners
    /// <summary>
    /// Restart returns the sequence to its first attack and stops any coroutines.
    /// </summary>
    protected void OnRestart()
    {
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
    #endregion
}

/// <summary>
/// Serializable so the inspector can edit one attack array per stage inside the list.
/// </summary>
[System.Serializable]
public class GrandmasterSummonedStageAttacksSequence
{
    public GrandmasterSummonedAttacks[] AttacksSequence;
}
