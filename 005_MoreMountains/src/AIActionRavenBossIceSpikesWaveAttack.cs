/*
 * Flies the boss to a camp position, then keeps spawning pooled ice spike waves from the first
 * wave point until the state ends. SetCampPosition and SetWaveAttackSettings configure it first.
 * StartAttack tweens the boss to the camp, and when the tween completes it starts the attack
 * animation and the wave loop. In the top phase a second timer ends the state after a fixed time.
 * Exiting records the time, so a cooldown left over from a recent exit is shortened and carried
 * into the next attack.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An action to spawn a icy spike wave
/// </summary>
public class AIActionRavenBossIceSpikesWaveAttack : MoreMountains.Tools.AIAction
{
    [Header("References")]
    [SerializeField] private AIIceRavenBoss _iceRavenWrapper = null;
    [SerializeField] private GameObject _iceSpikesGroundPrefab = null;
    [SerializeField] private Animator _animator = null;

    [Header("Settings")]
    [SerializeField] private float _waveTime = 1f;
    [SerializeField] private float _spikesMovementTime = 0.15f;
    [SerializeField] private float _moveTweenSpeed = 4f;

    [Space]
    [SerializeField] private float _timeToExpireCooldown = 4f;

    /// <summary>
    /// Set by SetWaveAttackSettings. Index 0 is where each wave spawns, and together with the last
    /// entry it bounds the wave's travel, so at least one entry is needed before an attack.
    /// </summary>
    private Transform[] _waveSequencePositions;
    private Coroutine _moveToStartPositionCoroutine;
    private Sequence _goToCampPositionTweenSequence;
    private Vector3 _campPosition;
    private bool _attacking;
    private bool _attackOnTopPhase;

    /// <summary>
    /// Time left before the next wave. Exiting does not clear it, so a leftover value survives into
    /// the next attack.
    /// </summary>
    private float _remainingCooldown;
    private float _stoppedAttackAtTime;

    private float _attackTimeLenght = 0.75f;
    private float _attackTopTimeLenght = 0.75f;
    private float _telegraphTime = 1.5f;
    private bool _attackRightDirection = true;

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
		base.PerformAction ();
	}

    public void SetTimeLength(float timeLength, float telegraphTime)
    {
        _attackTimeLenght = timeLength;
        _telegraphTime = telegraphTime;
    }

    public void SetAttackOnTopPhase(float timeLength)
    {
        _attackTopTimeLenght = timeLength;
        _attackOnTopPhase = true;
    }

    /// <summary>
    /// Also stops running coroutines and kills the move tween, so an attack already heading to the
    /// old camp does not continue.
    /// </summary>
    public void SetCampPosition(Vector3 pos)
    {
        _change = 0;
        _campPosition = pos;
        StopAllCoroutines();
        _goToCampPositionTweenSequence.Kill();
    }

    public void SetWaveAttackSettings(Transform[] waveTransforms, bool attackRightDirection)
    {
        _waveSequencePositions = waveTransforms;
        _attackRightDirection = attackRightDirection;
    }

    public void FinishAttack()
    {
        _animator.ResetTrigger("Attack");
        _animator.SetTrigger("Fly");
        _brain.TransitionToState("Idle");
    }

    public void StartAttack()
    {
        // Travel time is distance in the xy plane divided by a fixed speed: 6 units at the default
        // speed of 4 takes 1.5 seconds.
        float timeLenghtToPos = (Vector2.Distance(transform.position, _campPosition) / _moveTweenSpeed);
        
        // A top-phase attack does the same move and waves, plus a timer that ends the state after
        // _attackTopTimeLenght seconds.
        if (_attackOnTopPhase)
        {
            _attacking = true;
             _goToCampPositionTweenSequence = DOTween.Sequence()
                 .SetUpdate(UpdateType.Fixed)
                 .Append(transform.DOMove(_campPosition, timeLenghtToPos)
                     .SetUpdate(DG.Tweening.UpdateType.Fixed)
                     .OnComplete(() =>
                     {
                         StartWaveAttack();
                     }));
            StartCoroutine(StopAttackOnTop_Coroutine());
            return;

        }
        _attacking = true;
        _goToCampPositionTweenSequence = DOTween.Sequence()
            .SetUpdate(UpdateType.Fixed)
            .Append(transform.DOMove(_campPosition, timeLenghtToPos)
                .SetUpdate(DG.Tweening.UpdateType.Fixed)
                .OnComplete(() =>
                {
                    StartWaveAttack();
                }));
    }

    /// <summary>
    /// Runs once the boss reaches the camp: swaps the animator from Fly to Attack and starts the
    /// wave loop.
    /// </summary>
    private void StartWaveAttack()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("raven_scream_aggresive", this.gameObject);
        }
        _animator.ResetTrigger("Fly");
        _animator.SetTrigger("Attack");
        StartCoroutine(Wave_Coroutine());

    }

    IEnumerator Wave_Coroutine()
    {
        while (_attacking)
        {

            // A cooldown left from an exit less than _timeToExpireCooldown seconds ago is cut to
            // three quarters and waited out first. For example, 0.8 s left and a re-entry 2 s
            // later gives a 0.6 s pause before the first wave.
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
            if(SoundManager.Instance!=null)
            {
                SoundManager.Instance.PlaySound("raven_ice_wave", this.gameObject);
            }
            // Each pass spawns one wave at the first wave point, and the countdown below spaces
            // the waves _waveTime seconds apart.
            SpawnSpikes(_waveSequencePositions[0].position);
            _remainingCooldown = _waveTime;
            // Counted down frame by frame, so an exit during the wait leaves the unspent time in
            // _remainingCooldown.
            while (_remainingCooldown > 0f)
            {
                _remainingCooldown -= Time.deltaTime;
                yield return null;
            }

            _remainingCooldown = 0;
            _stoppedAttackAtTime = 0f;
        }
    }

    IEnumerator StopAttackOnTop_Coroutine() 
    {
        yield return new WaitForSeconds(_attackTopTimeLenght);
        _brain.TransitionToState("IdleTopPhase");

    }

    void SpawnSpikes(Vector3 position)
    {

        GameObject wave = BGSpawnSystem.GetNextObject(_iceSpikesGroundPrefab, false);
        
        if (wave)
        {
            Vector3 pos = position;
            wave.transform.position = pos;
            IceSpikesWave iceSpikesWave = wave.GetComponent<IceSpikesWave>();
            // The spikes get the first and last wave points as their span, plus the direction,
            // before the object is activated and started.
            iceSpikesWave.SetAttackSettings(_waveSequencePositions[0].position, _waveSequencePositions[_waveSequencePositions.Length - 1].position, _attackRightDirection);
            iceSpikesWave.SetMovementTime(_spikesMovementTime);
            wave.gameObject.SetActive(true);
            iceSpikesWave.StartSpikes();
        }
    }

    /// <summary>
    /// Records Time.time so the next attack can carry over what remained of the current cooldown.
    /// </summary>
    public override void OnExitState()
    {
        base.OnExitState();
        _attacking = false;
        StopAllCoroutines();
        _goToCampPositionTweenSequence.Kill();
        _stoppedAttackAtTime = Time.time;
        _attackOnTopPhase = false;
    }

    /// <summary>
    /// A restart sets the stop stamp to zero instead of recording the time, so the carry-over check
    /// measures from the start of play.
    /// </summary>
    protected void OnRestart()
    {
        _attacking = false;
        StopAllCoroutines();
        _goToCampPositionTweenSequence.Kill();
        _stoppedAttackAtTime = 0f;
        _attackOnTopPhase = false;
    }

    /// <summary>
    /// Paired with OnDisable, so restarts are only handled while the component is enabled.
    /// </summary>
    protected virtual void OnEnable()
    {
        _iceRavenWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _iceRavenWrapper.OnRestartEvent -= OnRestart;
    }
}
