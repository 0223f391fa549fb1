/*
 * Runs the horizontal laser ultimate for a fixed time. The coroutine gives the telegraph time to
 * the lasers controller, starts it, waits _laserActiveTime, stops it and moves the brain to
 * "SelectSummonedAttack". Leaving the state or a restart stops both the lasers and any running
 * coroutine.
 */
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionGrandMasterUltimateAttack : AIAction
{
    [SerializeField] private GrandmasterHorizontalLasersController _lasersController;
    [SerializeField] private AIGrandmasterBoss _grandmasterWrapper;
    private float _laserActiveTime = 1.5f;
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
    /// Values are taken only when timeLength is positive. Otherwise both are kept, including the
    /// telegraph time.
    /// </summary>
    public void SetTimeLenght(float timeLength, float telegraphTimeLength)
    {
        if (timeLength > 0)
        {
            _laserActiveTime = timeLength;
            _telegraphTime = telegraphTimeLength;
        }
    }

    private void StartAttack()
    {
        // Nothing guards this call, so each call that passes CanPerformAction starts another timer
        // coroutine.
        StartCoroutine(Attack_Coroutine());
    }

    public void StopAttack()
    {
        _lasersController.StopAttack(false);
    }

    private IEnumerator Attack_Coroutine()
    {
        // The telegraph time must be set before StartAttack so that the controller uses the
        // current value.
        _lasersController.SetTelegraphime(_telegraphTime);
        _lasersController.StartAttack();
        yield return new WaitForSeconds(_laserActiveTime);
        StopAttack();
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
