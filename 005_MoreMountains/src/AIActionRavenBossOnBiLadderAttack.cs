/*
 * While active, replaces the vertical-move action's vertical distance with _verticalDistance and
 * restores the saved value on exit. FinishAttack waits for the wrapper's
 * IsTransitionToProjectileAttack flag to clear before returning to Idle.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using DG.Tweening;
using System.Collections;

/// <summary>
/// An action that changes the boss vertical distance while the player is on the ladders
/// </summary>
public class AIActionRavenBossOnBiLadderAttack : MoreMountains.Tools.AIAction
{
    [Header("References")]
    [SerializeField] private AIIceRavenBoss _iceRavenBossWrapper = null;

    [SerializeField] private AiActionRavenBossMoveVertical _aiActionMoveVertical = null;

    [Header("Settings")]
    [SerializeField] private float _verticalDistance = 2.75f;


    private float _originalVerticalDistance;


    /// <summary>
    /// On init we call the base initialization
    /// </summary>
    protected override void Initialization()
    {
        base.Initialization();
    }

    /// <summary>
    /// On PerformAction, applies the vertical distance
    /// </summary>
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            StartAction();
        }
        base.PerformAction();
    }

    private void StartAction()
    {
        // Saves the previous value before overwriting it, so OnExitState can put it back.
        _originalVerticalDistance = _aiActionMoveVertical.GetVerticalDistance();
        _aiActionMoveVertical.SetVerticalDistance(_verticalDistance);
    }

    public void FinishAttack()
    {
        StartCoroutine(FinishAttack_Coroutine());

    }

    /// <summary>
    /// Polls once per frame, so the state change never cuts into a projectile attack transition
    /// that is under way.
    /// </summary>
    IEnumerator FinishAttack_Coroutine()
    {
        while (_iceRavenBossWrapper.IsTransitionToProjectileAttack)
        {
            yield return null;
        }
        _brain.TransitionToState("Idle");
    }

    public override void OnExitState()
    {
        base.OnExitState();
        // Stopping coroutines here keeps a pending FinishAttack wait from changing state after the
        // state has already been left.
        StopAllCoroutines();
        _aiActionMoveVertical.SetVerticalDistance(_originalVerticalDistance);
    }

    protected void OnRestart()
    {
        _change = 0;
    }

    /// <summary>
    /// Paired with OnDisable, so restarts are only handled while the component is enabled.
    /// </summary>
    protected virtual void OnEnable()
    {
        _iceRavenBossWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _iceRavenBossWrapper.OnRestartEvent -= OnRestart;
    }
}
