/*
 * Starts the shielded summoning phase. When the action runs, the boss teleports, turns on the
 * shield effect and collider, jumps to the hover point, enables the platforms, starts the ultimate
 * attack charging, and plays the summoning animation and sound. A coroutine then floats the nodes,
 * changes the glitch location, corrupts the nodes and hands off to "SelectSummonedAttack".
 * StopSummoning and the restart event cancel that sequence and disable the shield collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using DG.Tweening;

public class AIActionTransitionToShield : AIAction
{
    [Header("References")]
    [SerializeField] private AIGrandmasterBoss _grandmasterWrapper;
    [SerializeField] private GrandmasterArenaController _arenaController;
    [SerializeField] private Animator _animator;
    [SerializeField] private GameObject _energyShieldCollider;
    [SerializeField] private GrandMasterShieldFX _shieldFX;
    [SerializeField] private Transform _hoveringPosition;
    [SerializeField] private GrandmasterUltimateAttackController _ultimateAttackController;

    [Header("Settings")]
    [SerializeField] private float _waitForTimeTravelFX = 2;
    [SerializeField] private float _waitTimeToStartTravelFX = 1;
    [SerializeField] private float _waitTimeToStartSummoning = 2;
    [SerializeField] private float _summoningTimeUntilUltimate = 30f;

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
            StartSummoning();
        }

        base.PerformAction();
    }

    public void StopSummoning()
    {
        StopAllCoroutines();
        _energyShieldCollider.SetActive(false);
    }

    private void StartSummoning()
    {

        _grandmasterWrapper.Teleport(true);
        _shieldFX.TurnOn();
        _energyShieldCollider.SetActive(true);
        // The boss jumps to the hover point in one step; nothing animates the move.
        transform.position = _hoveringPosition.position;
        _grandmasterWrapper.SetPlatfomsActive(true);
        // The charging time must be set before StartCharging so the charge uses the configured 30
        // s.
        _ultimateAttackController.SetChargingTime(_summoningTimeUntilUltimate);
        _ultimateAttackController.StartCharging();
        _animator.SetTrigger("Summoning");

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("grandmaster_levitate_loop", this.gameObject);
        }


        StartCoroutine(Summoning_Coroutine());

    }

    /// <summary>
    /// With the defaults, the nodes move at once, the glitch changes at 1 s, the nodes are
    /// corrupted at 3 s, and the summoned-attack selection starts at 5 s.
    /// </summary>
    private IEnumerator Summoning_Coroutine()
    {
        _arenaController.MoveNodesToFloatPosition();
        yield return new WaitForSeconds(_waitTimeToStartTravelFX);
        _grandmasterWrapper.ChangeGlitchLocation(false);
        yield return new WaitForSeconds(_waitForTimeTravelFX);
        _grandmasterWrapper.CorruptNodes();
        yield return new WaitForSeconds(_waitTimeToStartSummoning);
        // Clearing the trigger stops a leftover Summoning trigger from firing the animation again
        // later.
        _animator.ResetTrigger("Summoning");
        _brain.TransitionToState("SelectSummonedAttack");
    }

    /// <summary>
    /// Nothing is undone on exit, so the shield collider and effect stay on while the summoned
    /// attacks run.
    /// </summary>
    public override void OnExitState()
    {
       
    }

    #endregion

    #region Listeners
    protected void OnRestart()
    {
        _change = 0;
        StopAllCoroutines();
        StopSummoning();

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
