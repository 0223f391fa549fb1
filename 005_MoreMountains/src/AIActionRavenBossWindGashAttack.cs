/*
 * Moves the raven boss to a camp point and then starts a vertical wind attack there.
 * SetCampPosition supplies the point. StartAttack tweens the boss to it at constant speed and, on
 * arrival, turns the wind on and switches the animator to Attack. FinishAttack waits _stopWindTime
 * before returning the animator to Fly and moving the brain to "Idle". Exiting the state turns the
 * wind off and cancels movement.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Pixelplacement;
using MoreMountains.Tools;

public class AIActionRavenBossWindGashAttack : AIAction
{
	[Header("References")] 
	[SerializeField]
	private AIIceRavenBoss _iceRavenWrapper;

    [SerializeField] 
    private GameObject _windVerticalAttackActivator;
	[SerializeField]
	private GameObject _windHorizontalAttackActivator;
	[SerializeField]
	private Wind _windVertical;
	[SerializeField]
	private Animator _animator;

	[Header("Settings")] 
	[SerializeField]
	private float _speedToPosition = 4f;
	[SerializeField]
	private float _stopWindTime = 0.5f;
	private float _telegraphTime = 1.5f;

    private RavenBossWindAttackTrigger.WindDirection _currentWindDirection;

    private Sequence _goToCampPositionTweenSequence;

	private Coroutine _moveToStartPositionCoroutine;

	private Vector3 _campPosition;

	protected override void Initialization()
	{
		base.Initialization();
	}

	/// <summary>
	/// On PerformAction we start the attack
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
	/// Sets the speed to the camp position and the telegraph time.
	/// </summary>
	public void SetTimeLength(float timeLength, float telegraphTime)
	{
		// The first argument becomes the travel speed in units per second, which StartAttack
		// divides the distance by, so it must be positive.
		_speedToPosition = timeLength;
		_telegraphTime = telegraphTime;
	}

	public void SetCampPosition(Vector3 pos)
	{
		_change = 0;
		_campPosition = pos;

		// A new camp point cancels any pending finish coroutine and an in-flight move tween, so
		// the boss does not keep heading to the old point.
		StopAllCoroutines();
		_goToCampPositionTweenSequence.Kill();
	}

	public void SetWindDirection(RavenBossWindAttackTrigger.WindDirection windDirection)
	{
		_currentWindDirection = windDirection;
	}

	public void FinishAttack()
	{
		// This is the public entry point for ending the attack. The wind keeps running for
		// _stopWindTime before the state changes to Idle, and OnExitState then turns it off.
		StartCoroutine(FinishAttack_Coroutine());
	}

	private IEnumerator FinishAttack_Coroutine()
	{
        yield return new WaitForSeconds(_stopWindTime);
		_animator.ResetTrigger("Attack");
		_animator.SetTrigger("Fly");
		_brain.TransitionToState("Idle");
	}

	public void StartAttack()
	{
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("raven_scream_aggresive", gameObject);
        }

		// Duration is distance divided by speed, so the travel speed stays constant. For example,
		// a point 8 units away at speed 4 takes 2 seconds. Distance is measured in 2D, ignoring z.
		float duration = Vector2.Distance(transform.position, _campPosition) / _speedToPosition;

		_goToCampPositionTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);
		_goToCampPositionTweenSequence.Append(transform.DOMove(_campPosition, duration).SetUpdate(UpdateType.Fixed)
			.OnComplete(() =>
			{
                // Sound, wind and attack animation start only once the boss reaches the camp
                // point. A tween killed before then never runs this callback.
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlaySound("raven_down_wind", gameObject);
                }
                _windVertical.TurnOn();
				_animator.ResetTrigger("Fly");
				_animator.SetTrigger("Attack");
			}));
    }

	/// <summary>
	/// On exit state we turn off the wind and stop the movement
	/// </summary>
	public override void OnExitState()
	{
		// The animator returns to Fly before the base exit. The wind is then turned off, and the
		// tween and finish coroutine are cancelled so nothing fires after the state has been left.
		_animator.ResetTrigger("Attack");
		_animator.SetTrigger("Fly");

		base.OnExitState();
		_windVertical.TurnOff();

		StopAllCoroutines();
		_goToCampPositionTweenSequence.Kill();
	}

	protected void OnRestart()
	{
		// Restart only cancels the pending finish and the move tween. It leaves the wind and the
		// animator as they are.
		StopAllCoroutines();
		_goToCampPositionTweenSequence.Kill();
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
