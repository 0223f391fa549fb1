/*
 * Brings the boss back after a stomp. It is flagged as recovering, waits, then tweens along a
 * curve to the position from SetRecoverPosition. Its ice armour breaks a third of the way into the
 * move. After a further wait its hitbox and damage colliders are re-enabled and it returns to
 * Idle. A restart or exit kills both the coroutine and the tween.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using DG.Tweening;
using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An action to make the Raven on the Ice Boss recover from a stomp
/// </summary>
public class AIActionRavenBossRecoverFromStomp : MoreMountains.Tools.AIAction
{
    [Header("References")]
    [SerializeField] private AIIceRavenBoss _iceRavenWrapper = null;

    [SerializeField] private Collider2D _hitbox = null;
    [SerializeField] private GameObject[] _damageColliders = null;

    [SerializeField] private AnimationCurve _recoverMovementCurve = null;


    [Header("Time settings")]
    [SerializeField] private float _recoverTime = 2f;
    [SerializeField] private float _enableDamageTime = 2f;
    [SerializeField] private float _movementTime = 1f;

    private Sequence _goToCampPositionTweenSequence;
    private Vector3 _recoverPosition;


    /// <summary>
    /// On init we call the base initialization
    /// </summary>
    protected override void Initialization()
    {
        base.Initialization();
    }

    /// <summary>
    /// On PerformAction, starts recovering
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
        StartCoroutine(RecoverFromStomp_Coroutine());
    }

    public void SetRecoverPosition(Vector3 position)
    {
        _recoverPosition = position;
    }


    IEnumerator RecoverFromStomp_Coroutine()
    {
        // With the defaults, 2 s recover and 1 s movement: the move starts at 2 s, the armour
        // breaks at about 2.33 s, the move ends at 3 s and the colliders return at 5 s.
        _iceRavenWrapper.SetRecovering(true);
        yield return new WaitForSeconds(_recoverTime);
        _goToCampPositionTweenSequence = DOTween.Sequence()
            .SetUpdate(UpdateType.Fixed)
            .Append(transform.DOMove(_recoverPosition, _movementTime)
            .SetEase(_recoverMovementCurve)
            .SetUpdate(UpdateType.Fixed));

        yield return new WaitForSeconds(_movementTime / 3f);
        _iceRavenWrapper.BreakIceArmor();
        // The remaining two thirds finish the move, and adding _recoverTime again delays
        // re-enabling until that long after the boss arrives.
        yield return new WaitForSeconds((2f * _movementTime / 3f) + _recoverTime);
        foreach (GameObject go in _damageColliders)
        {
            go.SetActive(true);
        }
        _hitbox.gameObject.SetActive(true);
        _iceRavenWrapper.SetRecovering(false);
        _brain.TransitionToState("Idle");
    }

    public override void OnExitState()
    {
        base.OnExitState();
        StopAllCoroutines();
        _goToCampPositionTweenSequence.Kill();
    }

    /// <summary>
    /// Sets the hitbox and every damage collider active, whatever point the coroutine was stopped
    /// at.
    /// </summary>
    protected void OnRestart()
    {
        StopAllCoroutines();
        _goToCampPositionTweenSequence.Kill();
        _hitbox.gameObject.SetActive(true);
        foreach (GameObject go in _damageColliders)
        {
            go.SetActive(true);
        }
    }


    protected virtual void OnEnable()
    {
        _iceRavenWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _iceRavenWrapper.OnRestartEvent -= OnRestart;
    }
}
