/*
 * Combines a multi-laser attack with repeated waves of ice projectiles. StartAttack starts the
 * lasers with _telegraphTime and a coroutine that picks the wave count, wave spacing and cooldown
 * from the difficulty given through SetDifficulty. The coroutine waits the serialized telegraph
 * time, then fires a batch of waves after each cooldown for as long as _isAttacking holds.
 * StopAttack, used on exit and restart, stops the lasers, projectiles and coroutines together.
 * FinishAttack, one frame after it is called, clears the flag, stops the projectiles and stops all
 * coroutines, but does not call the lasers controller.
 */
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionLasersAndProjectilesAttack : AIAction
{
    [Header("References")]
    [SerializeField] private AIGrandmasterBoss _grandmasterWrapper;
    [SerializeField] private RavenBossIceProjectileController _projectilesController;
    [SerializeField] private Animator _animator;
    [SerializeField] private MultipleLasersAttackController _lasersController;

    [Header("Settings")]
    [SerializeField] private float _coolDownTimeEasy = 5f;
    [SerializeField] private float _coolDownTimeNormal = 3f;
    [SerializeField] private float _coolDownTimeHard = 2f;
    [SerializeField] private int _numberOfWavesEasy = 1;
    [SerializeField] private int _numberOfWavesNormal = 2;
    [SerializeField] private int _numberOfWavesHard = 3;
    [SerializeField] private float _timeBetweenWavesEasy = 2f;
    [SerializeField] private float _timeBetweenWavesNormal = 1f;
    [SerializeField] private float _timeBetweenWavesHard = 1f;
    [SerializeField] private float _timeLengthTelegraphAttackTime = 1f;
    
    private IceProjectilesDifficulty _currentDifficulty;
    private bool _isAttacking;

    private float _timeLenghtModifier = 1;
    private float _attackTimeLenght = 5;
    private float _attackTimeLength = 5;
    private float _telegraphTime = .5f;
    [SerializeField] private float _attackCooldown = 3;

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
    /// The whole call is ignored when timeLength is zero or negative.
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
        StartCoroutine(FinishAttackTransition_Coroutine());
    }

    private IEnumerator FinishAttackTransition_Coroutine()
    {
        // StopAllCoroutines ends both the attack loop and this coroutine.
        yield return null;
        _isAttacking = false;
        _projectilesController.StopProjectilesSpawn();
        StopAllCoroutines();
    }

    private void StartAttack()
    {
        if (_isAttacking)
        {
            return;
        }

        // The flag is set before the coroutine starts, so later PerformAction calls return early
        // and only one loop runs.
        _isAttacking = true;

        _lasersController.StartAttack(_telegraphTime);
        StartCoroutine(Attack_Coroutine());
    }

    private void StopAttack()
    {
        _lasersController.StopAttack();
        StopAllCoroutines();
        _isAttacking = false;
        _projectilesController.StopProjectilesSpawn();
    }

    private IEnumerator Attack_Coroutine()
    {
        float timeBetweenWaves = 0;
        int numberOfWaves = 0;
        float cooldownTime = 0;
        // A difficulty value not listed here leaves the wave count, spacing and cooldown all at 0.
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

        _projectilesController.SetAimEnabled(false);
        _projectilesController.SetTimeBetweenWaves(timeBetweenWaves);

        // This wait uses _timeLengthTelegraphAttackTime, not the _telegraphTime given to the
        // lasers, so the two telegraphs can differ.
        yield return new WaitForSeconds(_timeLengthTelegraphAttackTime);

        // Example on normal difficulty: each call asks for 2 waves with a spacing of 1 set on the
        // controller, and a new call comes every 3 seconds until the flag clears.
        while (_isAttacking)
        {
            _projectilesController.ShootIceProjectiles(numberOfWaves, _timeLengthTelegraphAttackTime, null, null, true);
            yield return new WaitForSeconds(cooldownTime);
        }
    }


    public override void OnExitState()
    {
        base.OnExitState();
        StopAttack();
    }

    protected void OnRestart()
    {
        _change = 0;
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
