/*
 * Picks the next boss attack from a per-stage list and dispatches it; each entry pairs a dragon
 * attack with a storm attack. PerformAction runs Attack, then advances the index, wrapping at the
 * end of the current stage's list. Attack skips spent play-once entries and derives duration and
 * telegraph from base values and stage modifiers. It hands these to the matching action, moves the
 * brain to that state, then commands the storm controller with the total length. Restart clears
 * the played flags, index and animator parameters; NextStage resets only the index.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine.Playables;

/// <summary>
/// Holds one stage's attacks in play order; AttacksSequenceInStage keeps one of these per arena
/// stage.
/// </summary>
[System.Serializable]
public class StageAttacksSequence
{
    [System.Serializable]
    public class AttacksPair
    {
        public DesertDragonArenaAttacks DragonAttack;
        public StormAttackModes StormAttack;
        public bool PlayOnlyOnce;
        /// <summary>
        /// Set by Attack when the pair runs and cleared by OnRestart.
        /// </summary>
        public bool Played;

        /// <summary>
        /// Returns false only for a play-once pair that has already played.
        /// </summary>
        public bool CanPlay()
        {
            if (PlayOnlyOnce && Played)
            {
                return false;
            }
            else return true;
        }
    }

    public AttacksPair[] AttacksSequence;
}

public class AIActionDesertDragonSelectAttack : AIAction
{
    [Header("References")]
    [SerializeField] GameObject _projectileObstacleObject;
    [SerializeField] AIDecisionTimeInState _AIDecisionTimeInState;
    [SerializeField] PlayableDirector _ramAttackTimeline;
    [SerializeField] AIDesertDragonArena _AIDesertDragonArena;
    [SerializeField] ShadowStormController _shadowStormController;
    [SerializeField] AIActionDesertDragonBlowWind _actionBlowWind;
    [SerializeField] AIActionDesertDragonSuckWind _actionSuckWind;
    [SerializeField] AIActionDesertDragonWaitForStormAttack _actionWaitForStorm;
    [SerializeField] AIActionDesertDragonRamAttack _actionRamAttack;

    [Space]
    [Header("Attacks time length")]
    [SerializeField] float _suckWindTimeLength = 5;
    [SerializeField] float _blowWindTimeLength = 5;
    [SerializeField] float _ramTimeLength = 6;
    [SerializeField] float _waitStormTimeLength = 4;
    
    [SerializeField] float _suckWindStageModifierTimeLength = 1;
    [SerializeField] float _blowWindStageModifierTimeLength = 1;
    [SerializeField] float _ramModifierTimeLength = .75f;
    [SerializeField] float _waitStormStageModifierTimeLength;
    
    [Header("Attacks telegraph time")]
    [SerializeField] float _suckWindTelegraphTimeLength = 1f;
    [SerializeField] float _blowWindTelegraphTimeLength = 1f;
    [SerializeField] float _ramTelegraphTimeLength = 1f;
    [SerializeField] float _waitStormTelegraphTimeLength;
    [SerializeField] float _stormTelegraphTimeLength = 1;

    [SerializeField] float _suckWindModifierTelegraphTimeLength = .25f;
    [SerializeField] float _blowWindModifierTelegraphTimeLength = .25f;
    [SerializeField] float _ramTelegraphModifierTimeLength = .25f;
    [SerializeField] float _waitStormTelegraphModifierTimeLength;
    [SerializeField] float _stormTelegraphModifierTimeLength = .1f;

    [SerializeField] float _ramAttackSpeed = .5f;
    [SerializeField] float _ramAttackSpeedModifier = .1f;   


    [Space]
    [Header("Attacks sequence")]
    [SerializeField] Animator _animator;
    /// <summary>
    /// Indexed by the arena's CurrentStage, so it needs an entry for every stage the arena can
    /// reach.
    /// </summary>
    [SerializeField] List<StageAttacksSequence> AttacksSequenceInStage;
    /// <summary>
    /// Position within the current stage's sequence; it points at the pair the next Attack call
    /// will play.
    /// </summary>
    private int _attacksSequenceIndex = 0;
    private int _obstacleSpawnIndex = 0;
    private bool _stormSummoned;

    protected override void Initialization()
    {
        base.Initialization();
    }

    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            // Attack runs before the index advances, so the next PerformAction plays the following
            // pair.
            Attack();
            SelectNextAttack();
        }
        base.PerformAction();
    }
    public void NextStage()
    {
        // Only the index restarts; Played flags carry over until the arena restarts.
        _attacksSequenceIndex = 0;
    }

    public void SelectNextAttack()
    {
        _attacksSequenceIndex++;
        // With a 3-pair sequence the index goes 0, 1, 2, then wraps to 0.
        if (_attacksSequenceIndex >= AttacksSequenceInStage[_AIDesertDragonArena.CurrentStage].AttacksSequence.Length)
        {
            _attacksSequenceIndex = 0;
        }
    }

    private void Attack()
    {
        StageAttacksSequence.AttacksPair currentPair = AttacksSequenceInStage[_AIDesertDragonArena.CurrentStage].AttacksSequence[_attacksSequenceIndex];
        DesertDragonArenaAttacks dragonAttack = currentPair.DragonAttack;
        StormAttackModes stormAttack = currentPair.StormAttack;

        // A spent pair is skipped by advancing and retrying; PerformAction then advances once more
        // after the retry plays. If pair 1 is spent, pair 2 plays and pair 3 is next.
        if (!currentPair.CanPlay())
        {
            SelectNextAttack();
            Attack();
            return;
        }
        else currentPair.Played = true;

        // Both stay 0 for SummonStorm, so its storm attack gets a total length of 0.
        float attackTimeLenght = 0;
        float attackTelegraphTimeLenght = 0;

        switch (dragonAttack)
        {
            case DesertDragonArenaAttacks.SummonStorm:
                _brain.TransitionToState("SummonStorm");
                break;
            case DesertDragonArenaAttacks.BlowWind:
                // Blow wind gets longer with each stage while its telegraph shrinks; at stage 2, 5
                // + 2 = 7 seconds and 1 - 0.5 = 0.5 seconds.
                attackTimeLenght = _blowWindTimeLength + (_AIDesertDragonArena.CurrentStage * _blowWindStageModifierTimeLength);
                attackTelegraphTimeLenght = _blowWindTelegraphTimeLength - (_AIDesertDragonArena.CurrentStage * _blowWindModifierTelegraphTimeLength);
                _actionBlowWind.SetTimeLength(attackTimeLenght, attackTelegraphTimeLenght);
                _brain.TransitionToState("AttackBlowWind");
                break;
            case DesertDragonArenaAttacks.SuckWind:
                attackTimeLenght = _suckWindTimeLength - (_AIDesertDragonArena.CurrentStage * _suckWindStageModifierTimeLength);
                attackTelegraphTimeLenght = _suckWindTelegraphTimeLength - (_AIDesertDragonArena.CurrentStage * _suckWindModifierTelegraphTimeLength);
                _actionSuckWind.SetTimeLength(attackTimeLenght, attackTelegraphTimeLenght);
                _brain.TransitionToState("AttackSuckWind");
                break;
            case DesertDragonArenaAttacks.Ramming:
                // At stage 2, ram lasts 6 - 1.5 = 4.5 seconds with a 0.5-second telegraph.
                attackTimeLenght = _ramTimeLength - (_AIDesertDragonArena.CurrentStage * _ramModifierTimeLength);
                attackTelegraphTimeLenght = _ramTelegraphTimeLength - (_AIDesertDragonArena.CurrentStage * _ramTelegraphModifierTimeLength);
                _actionRamAttack.SetTimeLength(attackTimeLenght, attackTelegraphTimeLenght);
                _brain.TransitionToState("AttackRam");
                break;
            case DesertDragonArenaAttacks.WaitStormAttack:
                // No telegraph is computed here, so WaitStormAttack passes 0.
                attackTimeLenght = _waitStormTimeLength - (_AIDesertDragonArena.CurrentStage * _waitStormStageModifierTimeLength);
                _actionWaitForStorm.SetTimeLength(attackTimeLenght, attackTelegraphTimeLenght);
                _brain.TransitionToState("WaitForStormAttack");
                break;
        }

        // The storm spans the whole attack including its telegraph: 4.5 + 0.5 = 5 seconds for the
        // stage-2 ram.
        attackTimeLenght = attackTimeLenght + attackTelegraphTimeLenght;

        // The variable is reused for the storm's own telegraph: 1 - 2 × 0.1 = 0.8 seconds at stage
        // 2.
        attackTelegraphTimeLenght = _stormTelegraphTimeLength - (_AIDesertDragonArena.CurrentStage * _stormTelegraphModifierTimeLength);

        switch (stormAttack)
        {
            // NONE sends no command; every other mode is passed to the storm controller unchanged.
            case StormAttackModes.NONE:
                break;
            case StormAttackModes.Simple:
                _shadowStormController.CommandAttack(StormAttackModes.Simple, attackTimeLenght, attackTelegraphTimeLenght);
                break;
            case StormAttackModes.Alternate:
                _shadowStormController.CommandAttack(StormAttackModes.Alternate, attackTimeLenght, attackTelegraphTimeLenght);
                break;
            case StormAttackModes.Trap:
                _shadowStormController.CommandAttack(StormAttackModes.Trap, attackTimeLenght, attackTelegraphTimeLenght);
                break;
            case StormAttackModes.WaveLeftDirection:
                _shadowStormController.CommandAttack(StormAttackModes.WaveLeftDirection, attackTimeLenght, attackTelegraphTimeLenght);
                break;
            case StormAttackModes.WaveRightDirection:
                _shadowStormController.CommandAttack(StormAttackModes.WaveRightDirection, attackTimeLenght, attackTelegraphTimeLenght);
                break;
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
    }

    protected void OnRestart()
    {
        MoreMountains.CorgiEngine.Helpers.ResetParameters(_animator);
        foreach (StageAttacksSequence stage in AttacksSequenceInStage)
        {
            foreach (var attack in stage.AttacksSequence)
            {
                // Clearing every stage's flags lets play-once attacks run again after a restart.
                attack.Played = false;
            }
        }
        StopAllCoroutines();
        _attacksSequenceIndex = 0;
        _obstacleSpawnIndex = 0;
        _stormSummoned = false;
        _change = 0;
    }

    protected virtual void OnEnable()
	{
        _AIDesertDragonArena.OnRestartEvent += OnRestart;		
	}

	protected virtual void OnDisable()
    {
        _AIDesertDragonArena.OnRestartEvent -= OnRestart;
    }
}
