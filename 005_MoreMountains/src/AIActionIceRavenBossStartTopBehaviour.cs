/*
 * Brings the Ice Raven boss into its top phase. On entry it tweens the boss to the left start
 * point. When the tween completes, a coroutine waits and then, if the wrapper is still in its top
 * phase, marks the boss as on the left and hands control to the SelectAttackTopPhase state.
 * Leaving the state stops coroutines and kills the tweens, while a wrapper restart only stops
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionIceRavenBossStartTopBehaviour : AIAction
{
    #region Variables

    [Header("References")]
    [SerializeField] private AIIceRavenBoss _iceRavenWrapper;
    [SerializeField] private Animator _animator;
    
    [Header("Positions")]
    [SerializeField] private Transform _leftPosition;
    [SerializeField] private Transform _rightPosition;
    [SerializeField] private Transform _startLeftPosition;
    [SerializeField] private Transform _startRightPosition;
    
    [Header("Attacks Times")]
    [SerializeField] private float _attackTimeLenght = 5;
    [SerializeField] private float _telegraphTime = 1.5f;

    [SerializeField] private float _difficultyTelegraphTimeModifier = 0.35f;
    [SerializeField] private float _topPhaseIntroTime = 3.0f;
    private float _speed = 1;


    [SerializeField] private bool ChangeDirectionOnObstacle = true;
    protected float _directionMovement = 1;
    [SerializeField] private bool SplineFaceDirection = true;
    [SerializeField] private bool IsUsingSplinePath;
    
    protected BGCorgiController _controller;
    protected BGCharacter _character;
    protected CharacterFly _characterFly;
    protected Vector2 _direction;
    protected Vector2 _startPosition;
    protected Vector2 _initialDirection;
    protected Vector3 _initialScale;
    protected float _distanceToTarget;
    protected Vector3 _initialPosition;
    protected float _waiting;
    protected Vector3 _prevSplinePosition;

    private float _timerChangeDirection;
    private Sequence _dashTweenSequence;
    private Sequence _goToStartPositionTweenSequence;
    private Coroutine _moveToStartPositionCoroutine;

    #endregion

    /// <summary>
    /// Called on Initialization
    /// </summary>
    protected override void Initialization()
    {
        base.Initialization();
    }


    /// <summary>
    /// Called when the brain enters this action
    /// </summary>
    public override void PerformAction()
    {

        if (CanPerformAction())
        {
            StartAction();
        }
        base.PerformAction();
    }

    public void SetTimeLength(float timeLength, float telegraphTime)
    {
        _attackTimeLenght = timeLength;
        _telegraphTime = telegraphTime;
    }

    public void StartAction()
    {
        float timeToAnimate = 1.5f;

        // Takes x and y from the left start marker but keeps the boss's own z, so the move does
        // not change its depth.
        Vector3 startPosition = new Vector3(_startLeftPosition.position.x, _startLeftPosition.position.y, transform.position.z);
        _goToStartPositionTweenSequence = DOTween.Sequence();
        // Both the sequence and its 1.5 second move tween run on the fixed update, in step with
        // physics.
        _goToStartPositionTweenSequence.SetUpdate(UpdateType.Fixed);
        _goToStartPositionTweenSequence.Append(transform.DOMove(startPosition, timeToAnimate).SetUpdate(UpdateType.Fixed).OnComplete(() =>
        {
            // Unity will not start a coroutine on an inactive object, so the next step is skipped
            // if the boss was deactivated during the move.
            if (gameObject.activeInHierarchy)
                StartCoroutine(StartTopPhase_Coroutine());
        }));
    }

    private IEnumerator StartTopPhase_Coroutine()
    {
        yield return new WaitForSeconds(1.5f);
        // The phase is read only after the 1.5 second wait, so if it ended in the meantime the
        // brain stays in this state.
        if (_iceRavenWrapper.IsTopPhase)
        {
            // The select action reads CurrentPosition to choose the ice wave direction, so it is
            // set before the transition.
            _iceRavenWrapper.CurrentPosition = AIIceRavenBoss.RavenBossPosition.Left;
            _brain.TransitionToState("SelectAttackTopPhase");
        }
    }

    /// <summary>
    /// Called when the brain exits this action
    /// </summary>
    public override void OnExitState()
    {
        base.OnExitState();
        // Stops a pending start coroutine so it cannot change state after the brain has moved on.
        StopAllCoroutines();
        _dashTweenSequence.Kill();
        _goToStartPositionTweenSequence.Kill();
    }

    protected void OnRestart()
    {
        StopAllCoroutines();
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
