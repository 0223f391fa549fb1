/*
 * Holds the character in its idle animation for a time that shrinks with each arena stage. Each
 * PerformAction computes that length, gives it to the time-in-state decision and fires the Idle
 * trigger; the arena's restart event clears _change.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class AIActionDesertDragonIdle : AIAction
{
    [Header("References")]
    [SerializeField] AIDesertDragonArena _AIDesertDragonArena;
    [SerializeField] AIDecisionTimeInState _AIDecisionTimeInState;
    [SerializeField] Animator _animator;

    [Header("Settings")]
    [SerializeField] float _timeLenght = 3;
    [SerializeField] float _timeLenghtModifier = 1;

    private float _currentTimeLength;

    protected override void Initialization()
    {
        base.Initialization();
    }

    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            // With length 3 and modifier 1, stage 0 gives 3 seconds, stage 2 gives 1, stage 3
            // gives 0.
            _currentTimeLength = _timeLenght - (_AIDesertDragonArena.CurrentStage * _timeLenghtModifier);
            // Both arguments get the same length.
            _AIDecisionTimeInState.ChangeTime(_currentTimeLength,_currentTimeLength);
            _animator.SetTrigger("Idle");
        }
        base.PerformAction();
    }

    public override void OnExitState()
    {        
        base.OnExitState();
    }
    
    protected void OnRestart()
    {
        // Subscribed to the arena restart in OnEnable and removed in OnDisable.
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
