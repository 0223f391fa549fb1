/*
 * Runs the boss's projectile barrage. SetDifficulty fixes the wave count, spacing and cooldown. An
 * optional position from SetStartPosition is tweened to once. After a telegraph delay, the
 * projectile controller is asked to fire in a loop. The controller's callbacks raise and clear the
 * wrapper's IsTransitionToProjectileAttack flag, and FinishAttack waits for that flag to clear so
 * the state never ends mid-shot. Exiting records the time, so a recent leftover cooldown is
 * shortened and carried into the next attack.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

/// <summary>
/// An action that shoots waves of ice projectiles at the player
/// </summary>
public class AIActionRavenBossProjectilesAttack : MoreMountains.Tools.AIAction
{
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
    [SerializeField] private float _speedTweenToPosition = 4f;


    [Header("References")]
    [SerializeField] private AIIceRavenBoss _iceRavenBossWrapper = null;
    [SerializeField] private RavenBossIceProjectileController _projectilesController = null;
    [SerializeField] private Animator _animator = null;

    [Space]
    [SerializeField] private float _timeToExpireCooldown = 3;

    private Sequence _goToStartPositionTweenSequence;


    private float _timeLenghtModifier = 1f;
    private float _attackTimeLenght = 5f;
    private IceProjectilesDifficulty _currentDifficulty = IceProjectilesDifficulty.easy;
    private bool _isAttacking;
    /// <summary>
    /// Nullable so that "no position requested" is distinct from the origin. The next attack
    /// consumes it and clears it.
    /// </summary>
    private Vector3?  _startPosition;

    /// <summary>
    /// Countdown to the next volley. It is kept across exits so a quick re-entry can resume part of
    /// it.
    /// </summary>
    private float _remainingCooldown;
    private float _stoppedAttackAtTime;

    /// <summary>
    /// On init we call the base initialization
    /// </summary>
    protected override void Initialization()
    {
        base.Initialization();
    }

    /// <summary>
    /// On PerformAction, starts the attack
    /// </summary>
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            StartAttack();
        }
        base.PerformAction();
    }

    public void SetDifficulty(IceProjectilesDifficulty difficulty)
    {
        _currentDifficulty = difficulty;
    }

    public void SetStartPosition(Vector3 position)
    {
        _startPosition = position;
    }

    public void FinishAttack()
    {
        StartCoroutine(FinishAttackTransition_Coroutine());
    }

    /// <summary>
    /// Waits while a shot is in its pre-attack transition, then stops movement and spawning before
    /// changing state.
    /// </summary>
    IEnumerator FinishAttackTransition_Coroutine()
    {
        while (_iceRavenBossWrapper.IsTransitionToProjectileAttack)
        {
            yield return null;
        }
        _isAttacking = false;
        _goToStartPositionTweenSequence.Kill();
        _projectilesController.StopProjectilesSpawn();
        _brain.TransitionToState("Idle");
        StopAllCoroutines();
    }

    void StartAttack()
    {
        // The flag keeps a repeated call from starting a second attack loop.
        if (_isAttacking)
        {
            return;
        }
        _isAttacking = true;
        StartCoroutine(Attack_Coroutine());
    }

    IEnumerator Attack_Coroutine()
    {
        float timeBetweenWaves = 0;
        int numberOfWaves = 0;
        float cooldownTime = 0;

        // Difficulty is read once per attack, so a SetDifficulty call during an attack only
        // applies to the next one.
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
        
        if(_startPosition != null)
        {
            // The tween has no completion hook, so the telegraph wait below runs while the boss is
            // still moving.
            float timeLength = (Vector2.Distance(transform.position,(Vector2)_startPosition) / _speedTweenToPosition );
             _goToStartPositionTweenSequence = DOTween.Sequence()
                .SetUpdate(UpdateType.Fixed)
                .Append(transform.DOMove((Vector3)_startPosition, timeLength)
                    .SetUpdate(DG.Tweening.UpdateType.Fixed));
        }
        _startPosition = null;

        _projectilesController.SetTimeBetweenWaves(timeBetweenWaves);

        yield return new WaitForSeconds(_timeLengthTelegraphAttackTime);
        while (_isAttacking)
        {

            // A leftover cooldown from an exit within _timeToExpireCooldown seconds is cut to 75%
            // and waited out first. For example, 2 s left gives a 1.5 s pause.
            if (_remainingCooldown > 0 && Time.time - _stoppedAttackAtTime < _timeToExpireCooldown)
            {
                _stoppedAttackAtTime = 0f;
                _remainingCooldown *= 0.75f;
                while (_remainingCooldown > 0f)
                {
                    _remainingCooldown -= Time.deltaTime;
                    yield return null;
                }

                _remainingCooldown = 0;
            }

            _projectilesController.ShootIceProjectiles(numberOfWaves, _timeLengthTelegraphAttackTime, PlayShootProjectileAnimation, ProjectileShotCallback);

            // The wait covers every wave of the volley plus the cooldown. With the defaults,
            // normal is 1 × 2 + 3 = 5 s, hard is 1 × 3 + 2 = 5 s and easy is 2 × 1 + 5 = 7 s.
            _remainingCooldown = timeBetweenWaves * numberOfWaves + cooldownTime;
            while (_remainingCooldown > 0f)
            {
                _remainingCooldown -= Time.deltaTime;
                yield return null;
            }

            _remainingCooldown = 0;
            _stoppedAttackAtTime = 0f;
        }

    }

    /// <summary>
    /// Passed to the projectiles controller as a callback when shooting
    /// </summary>
    public void PlayShootProjectileAnimation()
    {
        // Ignored once the attack has stopped, so a late callback cannot replay the pre-attack
        // animation or raise the flag.
        if (!_isAttacking)
        {
            return;
        }
        _iceRavenBossWrapper.IsTransitionToProjectileAttack = true;
        _animator.ResetTrigger("Fly");
        _animator.SetTrigger("PreAttack");
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("raven_scream_aggresive", this.gameObject);
            SoundManager.Instance.PlaySound("raven_ice_feathers", this.gameObject);
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        StopAllCoroutines();
        _isAttacking = false;
        _goToStartPositionTweenSequence.Kill();
        _projectilesController.StopProjectilesSpawn();
        // Clearing the flag keeps any FinishAttack that polls it from waiting on a shot this state
        // no longer runs.
        _iceRavenBossWrapper.IsTransitionToProjectileAttack = false;
        _stoppedAttackAtTime = Time.time;
    }

    void ProjectileShotCallback()
    {
        _iceRavenBossWrapper.IsTransitionToProjectileAttack = false;
    }

    /// <summary>
    /// Clears the cooldown, the stop stamp and the attack flag, so the next attack starts without a
    /// carried-over pause.
    /// </summary>
    protected void OnRestart()
    {
        _change = 0;
        _remainingCooldown = 0f;
        _stoppedAttackAtTime = 0f;
        _isAttacking = false;
    }

    protected virtual void OnEnable()
    {
        _iceRavenBossWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _iceRavenBossWrapper.OnRestartEvent -= OnRestart;
    }
}
