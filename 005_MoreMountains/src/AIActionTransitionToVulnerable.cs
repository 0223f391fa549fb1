/*
 * Opens the boss's vulnerable window. The nodes drop to rest, the glitch location changes, and the
 * boss tweens to the vulnerable point. When the tween completes, the shield goes down and the hit
 * collider comes on for the vulnerable time. If that time runs out, StopVulnerable(true) repeats
 * the stage. Other code can call StopVulnerable with false to advance to the next stage instead.
 * Ending the window disables both colliders, clears vulnerability, teleports the boss, waits, and
 * then repeats or advances the stage.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class AIActionTransitionToVulnerable : AIAction
{
    [Header("References")]
    [SerializeField] private GrandmasterArenaController _arenaController;
    [SerializeField] private AIGrandmasterBoss _grandmasterWrapper;
    [SerializeField] private Animator _animator;
    [SerializeField] private GameObject _energyShieldCollider;
    [SerializeField] private GameObject _hitCollider;
    [SerializeField] private Transform _vulnerablePosition;
    [SerializeField] private GrandMasterShieldFX _shieldFX;

    [Header("Settings")]
    [SerializeField] private float _moveToPositionTime = 1f;

    [SerializeField] private float _vulnerableTime = 30f;
    [SerializeField] private float _stopVulnerableTime = 1f;
    [SerializeField] private float _timeWaitTeleportFX = 2f;

    [SerializeField] private float _timeToStartFX = 1f;

    private Sequence _goToPositionTweenSequence;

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
            TransitionToVulnerable();
        }

        base.PerformAction();
    }

    /// <summary>
    /// StopAllCoroutines first cancels a pending vulnerability timer so it cannot call
    /// StopVulnerable a second time. Only the new stop coroutine, started afterwards, keeps
    /// running, even when the call comes from inside Vulnerability_Coroutine.
    /// </summary>
    public void StopVulnerable(bool repeatStage = false)
    {
        StopAllCoroutines();
        StartCoroutine(StopVulnerable_Coroutine(repeatStage));
    }

    private void TransitionToVulnerable()
    {
        StartCoroutine(TransitionToVulnerable_Coroutine());
    }

    private IEnumerator TransitionToVulnerable_Coroutine()
    {
        _arenaController.MoveNodesToRestPosition();
        yield return new WaitForSeconds(_timeToStartFX);
        _grandmasterWrapper.ChangeGlitchLocation(true);
        yield return new WaitForSeconds(_timeWaitTeleportFX);

        // The vulnerability window opens only when the move completes. With the defaults, that is
        // 1 + 2 + 1 = 4 s after the transition begins.
        _goToPositionTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed)
    .Append(transform.DOMove(_vulnerablePosition.position, _moveToPositionTime)
        .SetUpdate(UpdateType.Fixed)
        .OnComplete(() =>
        {
            StartCoroutine(Vulnerability_Coroutine());
        }));

        // The Vulnerable trigger and sound fire as the move starts, not when the boss arrives.
        _animator.SetTrigger("Vulnerable");
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("grandmaster_levitate_deactivate", this.gameObject);
        }
    }

    /// <summary>
    /// The stop sequence clears vulnerability and teleports before the wait. After the wait it
    /// chooses between RepeatStage and GoToNextStage.
    /// </summary>
    private IEnumerator StopVulnerable_Coroutine(bool repeatStage = false)
    {
        _animator.ResetTrigger("Vulnerable");
        _energyShieldCollider.SetActive(false);
        _hitCollider.SetActive(false);
        _grandmasterWrapper.SetVulnerable(false);
        _grandmasterWrapper.Teleport(false);
        yield return new WaitForSeconds(_stopVulnerableTime);
        _animator.SetTrigger("Idle");
        if (repeatStage)
        {
            _grandmasterWrapper.RepeatStage();
        }
        else
        {
            _grandmasterWrapper.GoToNextStage();
        }
    }

    /// <summary>
    /// The shield drops and the hit collider turns on for the window. With the default, the window
    /// lasts 30 s before the stage is repeated.
    /// </summary>
    private IEnumerator Vulnerability_Coroutine()
    {
        _shieldFX.TurnOff();
        _energyShieldCollider.SetActive(false);
        _hitCollider.SetActive(true);
        yield return new WaitForSeconds(_vulnerableTime);

        StopVulnerable(true);

    }

    /// <summary>
    /// On exit, the trigger is cleared, coroutines are stopped and both colliders are turned off,
    /// so the boss leaves this state neither shielded nor hittable by these colliders.
    /// </summary>
    public override void OnExitState()
    {
        base.OnExitState();
        _animator.ResetTrigger("Vulnerable");
        StopAllCoroutines();
        _energyShieldCollider.SetActive(false);
        _hitCollider.SetActive(false);
    }

    #endregion

    #region Listeners
    protected void OnRestart()
    {
        _change = 0;
    }

    protected virtual void OnEnable()
    {
        _grandmasterWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _grandmasterWrapper.OnRestartEvent -= OnRestart;
    }
    #endregion
}
