/*
 * Ends the desert dragon's stun. On entry it triggers the CloseMouth animation and freezes the
 * dragon. A coroutine then waits the time given by SetTimeLength before restoring movement, hiding
 * the stunned collider and sending the brain to Idle.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class AIActionRecoverFromStun : AIAction
{
    [SerializeField] private AIDesertDragonArena _AIDesertDragonArena;
    [SerializeField] private Animator _animator;

    [SerializeField] private float _attackTimeLenght = 5;
    [SerializeField] private Collider2D _stunnedCollider;


    /// <summary>
    /// Zero until SetTimeLength is called, and in that case the wait ends almost at once.
    /// </summary>
    private float _timeLength;





    protected override void Initialization()
    {
        base.Initialization();
    }

    /// <summary>
    /// On PerformAction we make sure we can perform our action, then we recover from the stun if that's the case
    /// </summary>
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            RecoverFromStun();
        }
        base.PerformAction();
    }


    public void SetTimeLength(float timeLenght)
    {
        _timeLength = timeLenght;
    }

    public void RecoverFromStun()
    {
        _animator.SetTrigger("CloseMouth");
        _AIDesertDragonArena.AlllowMovement(false);
        StartCoroutine(WaitForRecover());

    }

    IEnumerator WaitForRecover()
    {
        yield return new WaitForSeconds(_timeLength);
        _AIDesertDragonArena.AlllowMovement(true);
        _stunnedCollider.gameObject.SetActive(false); 

        _brain.TransitionToState("Idle");

    }

    public override void OnExitState()
    {
        base.OnExitState();
    }

    protected void OnRestart()
    {
        // A restart stops the pending wait, so the movement, collider and Idle steps of
        // WaitForRecover do not run.
        StopAllCoroutines();
        _change = 0;

    }

    protected virtual void OnEnable()
    {
        _AIDesertDragonArena.OnRestartEvent += OnRestart;

    }

    /// <summary>
    /// On Disable, we unsubscribe from the restart event
    /// </summary>
    protected virtual void OnDisable()
    {
        _AIDesertDragonArena.OnRestartEvent -= OnRestart;
    }
}
