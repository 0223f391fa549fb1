/*
 * Aims a single laser at the brain's current target and turns it on with the given telegraph time.
 * When a duration has been set, a timer moves the brain to "SelectSummonedAttack" once it runs
 * out. With the default of -1 there is no timer, and the laser runs until the state is left. Exit
 * and restart both stop the laser, and restart also calls the controller's Restart.
 */
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionLasersSummonedAttack : AIAction
{
    [SerializeField] private GrandmasterLaserController _laserController;
    [SerializeField] private AIGrandmasterBoss _grandmasterWrapper;
    private float _attackTimeLength = -1f;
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
    /// Unlike the other summoned attacks, this accepts any value, so passing -1 brings back the
    /// untimed mode.
    /// </summary>
    public void SetTimeLenght(float timeLength, float telegraphTimeLength)
    {
        _attackTimeLength = timeLength;
        _telegraphTime = telegraphTimeLength;
    }

    private void StartAttack()
    {
        if (_attackTimeLength != -1)
        {
            StartCoroutine(AttackLength_Coroutine());
        }

        // _brain.Target must be set, since its gameObject is read here.
        _laserController.SetTarget(_brain.Target.gameObject);
        _laserController.TurnOn(_telegraphTime);
    }

    private IEnumerator AttackLength_Coroutine()
    {
        yield return new WaitForSeconds(_attackTimeLength);
        _brain.TransitionToState("SelectSummonedAttack");
    }

    public void StopAttack()
    {
        _laserController.StopLaserAttack();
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
        _laserController.Restart();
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
