/*
 * Fires waves of ice projectiles through the projectile controller, then sends the brain to
 * "SelectSummonedAttack" once the attack length has passed. The _isAttacking flag makes repeated
 * PerformAction calls start only one pair of coroutines: a length timer and a firing loop. The
 * firing loop reads the difficulty set through SetDifficulty to pick the wave count, the interval
 * between waves and the cooldown between volleys. FinishAttack, state exit and the boss's restart
 * event each clear the flag and stop the coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class AIActionProjectilesAttack : AIAction
{
    [Header("References")]
    [SerializeField] private AIGrandmasterBoss _grandmasterWrapper;

    [SerializeField] private RavenBossIceProjectileController _projectilesController;

    [SerializeField] private Animator _animator;

    [Header("Settings")]
    [SerializeField] private float _coolDownTimeEasy = 5;

    [SerializeField] private float _coolDownTimeNormal = 3;

    [SerializeField] private float _coolDownTimeHard = 2;

    [SerializeField] private int _numberOfWavesEasy = 1;

    [SerializeField] private int _numberOfWavesNormal = 2;

    [SerializeField] private int _numberOfWavesHard = 3;

    [SerializeField] private float _timeBetweenWavesEasy = 2f;

    [SerializeField] private float _timeBetweenWavesNormal = 1f;

    [SerializeField] private float _timeBetweenWavesHard = 1f;

    [SerializeField] private float _timeLengthTelegraphAttackTime = 1f;

    private float _timeLenghtModifier = 1f;
    private float _attackTimeLenght = 5;
    private float _attackTimeLength = 5;
    private float _telegraphTime = 1;

    [SerializeField] private float _attackCooldown = 3f;

    private IceProjectilesDifficulty _currentDifficulty;
    private bool _isAttacking;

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
            StartAttack();
        }

        base.PerformAction();
    }

    /// <summary>
    /// A timeLength of zero or less is ignored completely, and the telegraph value is not applied
    /// either. For example, passing -1 keeps the previous 5 s length.
    /// </summary>
    public void SetTimeLenght(float timeLength, float telegraphTimeLength)
    {
        if (timeLength > 0)
        {
            _attackTimeLength = timeLength;
            _telegraphTime = telegraphTimeLength;
        }
    }

    public void SetDifficulty(IceProjectilesDifficulty difficulty)
    {
        _currentDifficulty = difficulty;
    }

    public void FinishAttack()
    {
        this.StartCoroutine(FinishAttackTransition_Coroutine());
    }

    /// <summary>
    /// The cleanup happens one frame after FinishAttack is called. The final StopAllCoroutines ends
    /// the length timer and the firing loop if they are still running.
    /// </summary>
    private IEnumerator FinishAttackTransition_Coroutine()
    {
        yield return null;
        _isAttacking = false;
        _projectilesController.StopProjectilesSpawn();
        StopAllCoroutines();

    }

    private void StartAttack()
    {
        // This guard lets PerformAction be called again during an attack without starting extra
        // timers or firing loops.
        if (_isAttacking) return;

        _isAttacking = true;
        this.StartCoroutine(AttackLength_Coroutine());
        this.StartCoroutine(Attack_Coroutine());
    }

    /// <summary>
    /// The transition happens after the attack length no matter how many volleys have been fired.
    /// With the default, that is 5 s.
    /// </summary>
    private IEnumerator AttackLength_Coroutine()
    {
        yield return new WaitForSeconds(_attackTimeLength);
        _brain.TransitionToState("SelectSummonedAttack");
    }

    private IEnumerator Attack_Coroutine()
    {
        float timeBetweenWaves = 0;
        int numberOfWaves = 0;
        float cooldownTime = 0f;

        // A difficulty that matches none of the three cases leaves all three values at zero.
        switch (_currentDifficulty)
        {
            case IceProjectilesDifficulty.easy:
                timeBetweenWaves = _timeBetweenWavesEasy;
                numberOfWaves = _numberOfWavesEasy;
                cooldownTime = _coolDownTimeEasy;
                break;
            case IceProjectilesDifficulty.normal:
                timeBetweenWaves = _timeBetweenWavesNormal;
                numberOfWaves = _numberOfWavesNormal;
                cooldownTime = _coolDownTimeNormal;
                break;

            case IceProjectilesDifficulty.hard:
                timeBetweenWaves = _timeBetweenWavesHard;
                numberOfWaves = _numberOfWavesHard;
                cooldownTime = _coolDownTimeHard;
                break;
        }

        // Aiming is turned off and the wave interval is set before the telegraph wait, so the
        // first volley already uses these settings.
        _projectilesController.SetAimEnabled(false);
        _projectilesController.SetTimeBetweenWaves(timeBetweenWaves);

        yield return new WaitForSeconds(_timeLengthTelegraphAttackTime);


        // The loop keeps firing until the flag is cleared. For example, on normal it asks for 2
        // waves, 1 s apart, and fires a new volley every 3 s.
        while (_isAttacking)
        {
            _projectilesController.ShootIceProjectiles(numberOfWaves, _timeLengthTelegraphAttackTime);
            yield return new WaitForSeconds(cooldownTime);
        }

    }

    /// <summary>
    /// Coroutines are stopped before the flag is cleared and the spawn is halted, so the loop
    /// cannot fire again after the state exits.
    /// </summary>
    public override void OnExitState()
    {
        base.OnExitState();
        StopAllCoroutines();
        _isAttacking = false;
        _projectilesController.StopProjectilesSpawn();

    }

    #endregion

    #region Listeners
    /// <summary>
    /// Stops the length timer and the firing loop and clears the flag.
    /// </summary>
    protected void OnRestart()
    {
        _change = 0;
        StopAllCoroutines();
        _isAttacking = false;

    }

    protected virtual void OnEnable()
    {
        // The restart handler is bound to the boss while the component is enabled and unbound when
        // it is disabled.
        _grandmasterWrapper.OnRestartEvent += OnRestart;

    }

    protected virtual void OnDisable()
    {
        _grandmasterWrapper.OnRestartEvent -= OnRestart;
    }
    #endregion
}
