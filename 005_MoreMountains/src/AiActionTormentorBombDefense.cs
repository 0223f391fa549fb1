/*
 * Plays the tormentor's bomb defense: a short hop toward an evade marker and back down, then a
 * move to "ChasePlayer" after _finishDefenseAnimationTime. StartDefense is guarded by
 * _isAttacking, so repeated PerformAction calls during one defense start nothing new. The hop is
 * two chained DOTween moves in fixed update. The timer coroutine, not the tweens, ends the
 * defense.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Pixelplacement;
using MoreMountains.Tools;

public class AIActionTormentorBombDefense : AIAction
{
	[Header("References")] 
	[SerializeField] 
	protected AITormentorBoss _tormentorWrapper;

	[SerializeField] 
	protected Animator _animator;

	[SerializeField]
	private Transform _evadePosition;
	public float _evadeY = 0.25f;
	[SerializeField]
	private float _finishDefenseAnimationTime = 1f;
	[SerializeField]
	private float _evadeMovementTime = 0.25f;

	private Sequence _evadeTweenSequence;

	private bool _isAttacking;

	protected override void Initialization()
	{
		base.Initialization();
	}

	/// <summary>
	/// On PerformAction we start the defense
	/// </summary>
	public override void PerformAction()
	{
		if (CanPerformAction())
		{
			StartDefense();
		}

		base.PerformAction();
	}

	public virtual void FinishDefense()
	{
		// This can end the defense early. Killing the tween and coroutines before the transition
		// keeps them from acting afterwards.
		_animator.ResetTrigger("ReflectBomb");
		_animator.SetTrigger("Idle");

		_evadeTweenSequence.Kill();
		StopAllCoroutines();
		_isAttacking = false;
		_brain.TransitionToState("ChasePlayer");
	}

	protected void StartDefense()
	{
		if (_isAttacking)
		{
			return;
		}

		_isAttacking = true;
		// The hop target takes x from the evade marker and y from the boss, 0.25 higher. A boss at
		// (3, 1) with marker x 6 hops to (6, 1.25).
		Vector3 evadePosition = new Vector3(_evadePosition.position.x, transform.position.y + 0.25f, transform.position.z);

		_evadeTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);
		_evadeTweenSequence.Append(transform.DOMove(evadePosition, _evadeMovementTime).SetUpdate(UpdateType.Fixed)
			.OnComplete(() =>
			{
				// The return tween replaces the stored sequence, so FinishDefense kills whichever
				// leg is running.
				BackToOriginalPosition();
			}));

		StartCoroutine(Attack_Coroutine());
	}

	private void BackToOriginalPosition()
	{
		// The way back only lowers y by 0.25 from the current position, so the boss stays at the
		// marker's x.
		Vector3 evadePosition = new Vector3(transform.position.x, transform.position.y - 0.25f, transform.position.z);
		
		_evadeTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);
		_evadeTweenSequence.Append(transform.DOMove(evadePosition, _evadeMovementTime).SetUpdate(UpdateType.Fixed));
	}

	protected virtual IEnumerator Attack_Coroutine()
	{
		yield return new WaitForSeconds(_finishDefenseAnimationTime);
		FinishDefense();
	}

	/// <summary>
	/// On exit state we stop the defense and reset the animator
	/// </summary>
	public override void OnExitState()
	{
		base.OnExitState();
		StopAllCoroutines();
		_isAttacking = false;

		// Exit resets the animator's parameters through Helpers, whereas FinishDefense only swaps
		// two triggers.
		Helpers.ResetParameters(_animator);
	}

	protected virtual void OnRestart()
	{
		// Restart clears the guard but leaves tweens and coroutines running. The method is
		// virtual, so subclasses can extend it.
		_change = 0;
		_isAttacking = false;
	}

	protected virtual void OnEnable()
	{
		_tormentorWrapper.OnRestartEvent += OnRestart;
	}

	protected virtual void OnDisable()
	{
		_tormentorWrapper.OnRestartEvent -= OnRestart;
	}
}
