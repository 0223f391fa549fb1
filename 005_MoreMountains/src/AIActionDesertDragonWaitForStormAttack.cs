/*
 * Keeps the character waiting while a storm attack plays. AIActionDesertDragonSelectAttack
 * supplies the length through SetTimeLength, and each PerformAction passes it as both arguments of
 * the time-in-state decision. The arena's restart event clears _change.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class AIActionDesertDragonWaitForStormAttack : AIAction
{
    [SerializeField] AIDesertDragonArena _AIDesertDragonArena;

    [SerializeField] ShadowStormController _shadowStormController;
    [SerializeField] AIDecisionTimeInState _decisionTimeInState;

    /// <summary>
    /// Default wait of 1 second until SetTimeLength replaces it.
    /// </summary>
    private float _attackTimeLenght = 1;
    private int _attackSequenceIndex = 0;
    private float _telegraphAttackTime;

    protected override void Initialization()
    {
        base.Initialization();
    }

    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            // At stage 2 with a base of 4 and no stage modifier, the wait stays 4 seconds.
            _decisionTimeInState.ChangeTime(_attackTimeLenght, _attackTimeLenght);
        }

        base.PerformAction();
    }

    public void SetTimeLength(float timeLength, float telegraphTimeLenght)
    {
        _attackTimeLenght = timeLength;
        _telegraphAttackTime = telegraphTimeLenght;       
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
