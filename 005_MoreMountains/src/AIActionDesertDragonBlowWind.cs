/*
 * Runs the dragon's blow-wind attack. When the action runs, it stretches the time-in-state
 * decision to cover the telegraph plus the attack, then starts a coroutine. That coroutine tilts
 * the head with a fixed-update tween, waits out the telegraph, opens the mouth, shakes the camera,
 * starts a second coroutine that fires pooled obstacle projectiles from the spawn points in
 * rotation, and switches the wind on. StopAttack undoes the visible effects, and both state exit
 * and the arena's restart event follow it by stopping all coroutines, which ends any spawning
 * still pending. The restart handler is subscribed only while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using DG.Tweening;
using MoreMountains.CorgiEngine;

public class AIActionDesertDragonBlowWind : AIAction
{
    [SerializeField]
    private AIDesertDragonArena _AIDesertDragonArena;

    [Header("References")]
    [SerializeField] private GameObject _telegaphBlowWind;

    [SerializeField] private GameObject ProjectileObstacleObject;

    [SerializeField] private AIDecisionTimeInState _AIDecisionTimeInState;

    [SerializeField] private Animator _animator;

    [SerializeField] private Wind _blowWind;

    [SerializeField] private Transform[] _obstaclesSpawnPoints;

    [Header("Settings")]
    [SerializeField] private float _delayBetweenObstacles = 0.5f;

    [SerializeField] private float _obstaclesSpeed = 5;

    [SerializeField] private int _numberOfObstaclesIncreasePerStage = 2;

    [SerializeField] private int _numberOfObstacles = 8;

    [Header("Tween Settings")]
    [SerializeField] private GameObject _dragonHead;

    [SerializeField] private AnimationCurve _easeMode;
    private int _obstacleSpawnIndex;
    private DG.Tweening.Sequence _tweenTelegraphSequence;

    private float _timeLengthTelegraphAttackTime = 1;

    private float _timeLenghtModifier = 1f;

    private float _attackTimeLenght = 5;

    private float _speed = 1;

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
            // Both arguments receive the same sum, so with the defaults (5 s attack, 1 s
            // telegraph) each is 6.
            _AIDecisionTimeInState.ChangeTime(_attackTimeLenght + _timeLengthTelegraphAttackTime, _attackTimeLenght + _timeLengthTelegraphAttackTime);
            StartAttack();
        }

        base.PerformAction();
    }

    /// <summary>
    /// Values are stored without checks. They only take effect the next time PerformAction starts
    /// an attack.
    /// </summary>
    public void SetTimeLength(float timeLength, float telegraphTimeLength)
    {
        _attackTimeLenght = timeLength;
        _timeLengthTelegraphAttackTime = telegraphTimeLength;
    }

    private void StartAttack()
    {
        StartCoroutine(AttackBlowWind_Coroutine());

    }

    private IEnumerator AttackBlowWind_Coroutine()
    {
    // The head tilts to -15 degrees on z over two thirds of the telegraph time, shaped by the
    // inspector curve. With a 1 s telegraph that is about 0.67 s, leaving a short hold before the
    // mouth opens.
    _tweenTelegraphSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed)
            .Append(_dragonHead.transform.DORotate(new Vector3(0, 0, -15), _timeLengthTelegraphAttackTime *2f /3f, RotateMode.Fast).SetUpdate(UpdateType.Fixed)
            .SetEase(_easeMode)); 

        yield return new WaitForSeconds(_timeLengthTelegraphAttackTime);
        _animator.SetTrigger("OpenMouth");
        // The head swings back to 0 degrees over half the telegraph time. OutBack makes it
        // overshoot slightly before settling.
        _tweenTelegraphSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed)
            .Append(_dragonHead.transform.DORotate(new Vector3(0, 0, 0), _timeLengthTelegraphAttackTime /2f, RotateMode.Fast).SetUpdate(UpdateType.Fixed)
            .SetEase(Ease.OutBack));

        DesertDragonArenaController.Instance.CameraShake();

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("low_dragon_roar_loop_start", this.gameObject);
        }

        SpawnObstacleProjectiles();

        _blowWind.gameObject.SetActive(true);
        _blowWind.TurnOn();


    }

    /// <summary>
    /// Despite the local variable's name, the spawn points are handed out round-robin, not at
    /// random. The index wraps to 0 at the array length, so with 3 points the order is 0, 1, 2, 0,
    /// and so on. At least one spawn point must be assigned.
    /// </summary>
    private Transform GetProjectileSpawnPoint()
    {
        int randomIndex = _obstacleSpawnIndex;

        _obstacleSpawnIndex++;

        _obstacleSpawnIndex = _obstacleSpawnIndex >= _obstaclesSpawnPoints.Length ? 0 : _obstacleSpawnIndex;

        return _obstaclesSpawnPoints[randomIndex];
    }

    public void SpawnObstacleProjectiles()
    {
        StartCoroutine(SpawnProjectile());
    }

    private IEnumerator SpawnProjectile()
    {
        // The obstacle count grows with the arena stage. With the defaults, stage 2 gives 8 + 2 ×
        // 2 = 12 obstacles, which at 0.5 s apart spread over about 6 seconds.
        int nObstacles = _numberOfObstacles + _AIDesertDragonArena.CurrentStage * _numberOfObstaclesIncreasePerStage;

        for (int i = 0; i < nObstacles; i++)
        {
            // When the pool returns nothing, that slot is skipped, but the delay below still runs,
            // so the spacing between the remaining obstacles stays the same.
            GameObject newObstacle = BGSpawnSystem.GetNextObject(ProjectileObstacleObject, false);

            if (newObstacle)
            {

                Vector3 posObject = GetProjectileSpawnPoint().position;
                newObstacle.transform.position = posObject;

                newObstacle.gameObject.SetActive(true);
                // The body is made Dynamic so that physics moves the projectile once its velocity
                // is set.
                newObstacle.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                var projectile = newObstacle.GetComponent<ProjectileBallistic>();
                projectile.Velocity = _obstaclesSpeed;
                // Obstacles travel along the negative of the dragon's local right axis, at the
                // configured speed.
                projectile.SetDirection(transform.right * -1, transform.rotation, false);
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlaySound("shadow_bolt_spawn", this.gameObject);
                }
            }

            yield return new WaitForSeconds(_delayBetweenObstacles);
        }
    }

    /// <summary>
    /// StopAttack does not stop coroutines itself. Its callers do that right after it.
    /// </summary>
    public void StopAttack()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("low_dragon_roar_loop_stop", this.gameObject);
        }

        _animator.SetTrigger("CloseMouth");
        _telegaphBlowWind.SetActive(false);
        _blowWind.TurnOff();
        _blowWind.gameObject.SetActive(false);

        DesertDragonArenaController.Instance.StopCameraShake();

    }

    /// <summary>
    /// Stopping all coroutines after StopAttack cancels a spawn loop still in progress, as well as
    /// a telegraph that has not yet reached the mouth-open step.
    /// </summary>
    public override void OnExitState()
    {
        base.OnExitState();
        StopAttack();

        StopAllCoroutines();

    }

    #endregion 

    #region Listeners

    protected void OnRestart()
    {
        StopAttack();
        StopAllCoroutines();
        _change = 0;

    }

    /// <summary>
    /// The restart handler is bound to the arena while the component is enabled and unbound in
    /// OnDisable, so a disabled component is not reset.
    /// </summary>
    protected virtual void OnEnable()
    {
        _AIDesertDragonArena.OnRestartEvent += OnRestart;


    }

    protected virtual void OnDisable()
    {
        _AIDesertDragonArena.OnRestartEvent -= OnRestart;
    }
    #endregion
}
