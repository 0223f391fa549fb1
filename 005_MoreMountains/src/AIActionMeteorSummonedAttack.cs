/*
 * Keeps the meteor controller spawning for a fixed time, then moves the brain to
 * "SelectSummonedAttack". Exit and restart both stop the spawning and the timer, and restart first
 * calls the controller's Restart.
 */
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionMeteorSummonedAttack : AIAction
{
    [SerializeField] private MeteorsController _meteorsController;
    [SerializeField] private AIGrandmasterBoss _grandmasterWrapper;
    private float _attackTimeLength = 5f;
    private float _telegraphTime = 1f;
    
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

    /// <summary>
    /// Zero or negative lengths are ignored, and both previous values are kept.
    /// </summary>
    public void SetTimeLenght(float timeLength, float telegraphTimeLength)
    {
        if (timeLength > 0)
        {
            _attackTimeLength = timeLength;
            _telegraphTime = telegraphTimeLength;
        }
    }

    private void StartAttack()
    {
        // The timer starts at the same moment as the spawning, so with the default of 5 the state
        // ends 5 seconds later.
        StartCoroutine(AttackLength_Coroutine());
        _meteorsController.StartSpawning();
    }
    
    public void StopAttack()
    {
        _meteorsController.StopSpawning();
    }
    
    private IEnumerator AttackLength_Coroutine()
    {
        yield return new WaitForSeconds(_attackTimeLength);
        _brain.TransitionToState("SelectSummonedAttack");
    }
    
    public override void OnExitState()
    {
        StopAttack();
        StopAllCoroutines();
        base.OnExitState();
    }

    protected void OnRestart()
    {
        StopAllCoroutines();
        _meteorsController.Restart();
        StopAttack();
    }

    protected virtual void OnEnable()
    {
        _grandmasterWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _grandmasterWrapper.OnRestartEvent -= OnRestart;
    }
}
