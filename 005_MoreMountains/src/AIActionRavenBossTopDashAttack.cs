/*
 * Runs a timed dash along one of two waypoint paths for the raven boss, picked by the side that
 * the AIIceRavenBoss wrapper reports. StartAttack snaps the boss to the first waypoint and starts
 * a DOTween path tween lasting _attackTimeLenght in the fixed update loop. It also flips the
 * wrapper's side, so the next dash runs the other way. A coroutine waits for the dash plus the
 * telegraph time, re-enables the wrapper's movement and moves the brain to "IdleTopPhase". Exiting
 * the state or the wrapper's restart event stops that coroutine and kills the tween.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using UnityEngine;
using MoreMountains.Tools;

public class AIActionRavenBossTopDashAttack : AIAction
{
    public Transform[] pathFromLeft;
    public Transform[] pathFromRight;

    [Header("References")] 
    [SerializeField] 
    private AIIceRavenBoss _iceRavenWrapper;
    [SerializeField]
    private Animator _animator;

    [Header("Positions")] 
    [SerializeField] 
    private Transform _leftPosition;
    [SerializeField] 
    private Transform _rightPosition;

    [SerializeField]
    private bool ChangeDirectionOnObstacle = true;
    [SerializeField]
    private bool SplineFaceDirection = true;
    [SerializeField]
    private bool IsUsingSplinePath = false;
    [SerializeField]
    private Pixelplacement.Spline SplinePath = null;

    private float _speed = 1f;

    private float _attackTimeLenght = 5f;
    private float _telegraphTime = 1.5f;

    private Sequence _dashTweenSequence;

    private Sequence _goToStartPositionTweenSequence;

    protected MMPath _mmPath;
    protected BGCorgiController _controller;
    protected BGCharacter _character;
    protected CharacterFly _characterFly;
    protected float _directionMovement = 1f;
    protected Vector2 _direction;
    protected Vector2 _startPosition;
    protected Vector2 _initialDirection;
    protected Vector3 _initialScale;
    protected float _distanceToTarget;
    protected Vector3 _initialPosition;
    protected float _waiting;
    protected Vector3 _prevSplinePosition;

    private float _timerChangeDirection;
    [SerializeField] private float _topPhaseIntroTime = 3f;

    private Coroutine _moveToStartPositionCoroutine;

    protected override void Initialization()
    {
        base.Initialization();
    }

    /// <summary>
    /// On PerformAction we start the dash attack
    /// </summary>
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            StartAttack();
        }

        base.PerformAction();
    }

    /// <summary>
    /// Sets the time length of the attack.
    /// </summary>
    public void SetTimeLength(float timeLength, float telegraphTime)
    {
        // The movement takes timeLength seconds, and the state ends timeLength + telegraphTime
        // seconds after StartAttack. With 5 and 1.5, the dash stops at 5 s and the transition
        // happens at 6.5 s.
        _attackTimeLenght = timeLength;
        _telegraphTime = telegraphTime;
    }

    /// <summary>
    /// Starts the attack by defining the initial position and path.
    /// </summary>
    public void StartAttack()
    {
        Vector3 initialPosition = Vector3.zero;

        // Waypoint positions are copied into Vector3 values when the attack starts, so moving the
        // waypoint transforms afterwards does not bend a dash already in progress.
        Vector3[] path = new Vector3[pathFromLeft.Length];
        if (_iceRavenWrapper.CurrentPosition == AIIceRavenBoss.RavenBossPosition.Left)
        {
            for (var i = 0; i < path.Length; i++)
            {
                path[i] = pathFromLeft[i].position;
                initialPosition = new Vector3(pathFromLeft[0].position.x, pathFromLeft[0].position.y, pathFromLeft[0].position.z);
                // Recording the opposite side makes the next StartAttack use the right-side path.
                // It also makes AiActionRavenBossIdleTopPhase place the boss at the right marker.
                _iceRavenWrapper.CurrentPosition = AIIceRavenBoss.RavenBossPosition.Right;
            }
        }
        else if (_iceRavenWrapper.CurrentPosition == AIIceRavenBoss.RavenBossPosition.Right)
        {
            for (var i = 0; i < path.Length; i++)
            {
                path[i] = pathFromRight[i].position;
                initialPosition = new Vector3(pathFromRight[0].position.x, pathFromRight[0].position.y, pathFromRight[0].position.z);
                _iceRavenWrapper.CurrentPosition = AIIceRavenBoss.RavenBossPosition.Left;
            }
        }

        _animator.ResetTrigger("Fly");
        _animator.SetTrigger("Flight_Claw");

        // The boss is teleported to the path's first point before the tween starts, so the dash
        // always begins at that waypoint wherever the boss was.
        transform.position = initialPosition;

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("raven_charge_attack", gameObject);
        }

        // Both the sequence and the path tween advance in the fixed update loop rather than per
        // rendered frame.
        _dashTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);
        _dashTweenSequence.Append(transform.DOPath(path, _attackTimeLenght).SetUpdate(UpdateType.Fixed));

        // The end of the state comes from this timer, not from the tween finishing, so the boss
        // stays put for the telegraph time after the movement completes.
        StartCoroutine(EndDashAttack());
    }

    IEnumerator EndDashAttack()
    {
        yield return new WaitForSeconds(_attackTimeLenght + _telegraphTime);
        _iceRavenWrapper.AllowMovement(true);
        _brain.TransitionToState("IdleTopPhase");
    }

    /// <summary>
	/// On exit state we stop the dash
	/// </summary>
	public override void OnExitState()
    {
        // Stopping EndDashAttack and killing the tween means a state change before the timer fires
        // leaves no pending transition and no movement.
        base.OnExitState();
        StopAllCoroutines();
        _dashTweenSequence.Kill();
    }

    protected void OnRestart()
    {
        // Restart cancels the dash and its timer without transitioning the brain.
        StopAllCoroutines();
        _dashTweenSequence.Kill();

    }

    protected virtual void OnEnable()
    {
        // Paired with OnDisable, so the restart handler is registered only while this component is
        // enabled.
        _iceRavenWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _iceRavenWrapper.OnRestartEvent -= OnRestart;
    }
}
