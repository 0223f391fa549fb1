/*
 * Performs the tormentor boss's stomp: a telegraph animation, a fast drop to a ground height, then
 * camera shake, a particle burst and a recovery pause before the brain moves to "SelectAttack".
 * StartStomp is guarded by _isAttacking, so repeated PerformAction calls during the sequence start
 * nothing new. The flag is cleared when recovery finishes, on exit, or on the wrapper's restart
 * event. The drop is a DOTween move in fixed update, and its completion starts the recovery
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using UnityEngine;
using MoreMountains.Tools;

public class AIActionTormentorDownFromChains : AIAction
{
	[Header("References")]
	[SerializeField]
	private AITormentorBoss _tormentorWrapper;
	[SerializeField]
	private Animator _animator;
	[SerializeField]
	private Transform _stompPosition;
	[SerializeField]
	private Transform _offsetPosition;
	[SerializeField]
	private GameObject _megaStompEffectPosition;
	[SerializeField]
	private ParticleSystem _megaStompPFX;

	[Header("Settings")]
	[SerializeField]
	private float _telegraphTime = 0.5f;
	[SerializeField]
	private float _recoveryTime = 0.5f;
	[SerializeField]
	private float _stompTimeLength = 0.25f;

	/// <summary>
	/// True from the start of a stomp until recovery ends, the state is left, or a restart happens.
	/// While true, it blocks a second stomp.
	/// </summary>
	private bool _isAttacking;

	private float _originalSpeed;

	private Sequence _stompTweenSequence;

	protected override void Initialization()
	{
		base.Initialization();
	}

	/// <summary>
	/// On PerformAction we start the stomp
	/// </summary>
	public override void PerformAction()
	{
		if (CanPerformAction())
		{
			StartStomp();
		}

		base.PerformAction();
	}

	private void StartStomp()
	{
		if (_isAttacking)
		{
			return;
		}

		_isAttacking = true;
		StartCoroutine(Stomp_Coroutine());
	}

	private IEnumerator Stomp_Coroutine()
	{
		_tormentorWrapper.FacePlayer();
		_animator.ResetTrigger("Idle");
		_animator.SetTrigger("MegaStompTelegraph");
		yield return new WaitForSeconds(_telegraphTime);
		_animator.ResetTrigger("MegaStompTelegraph");
		_animator.SetTrigger("MegaStomp");

		// The drop keeps x and z and chooses y so that the offset marker, not the pivot, lands on
		// the stomp height. Pivot y 6 and offset y 4 give selfDiff 2, so with stomp y 1 the pivot
		// moves to 3 and the marker to 1.
		Vector3 selfDiff = transform.position - _offsetPosition.position;
		Vector3 positionToMove = new Vector3(transform.position.x, _stompPosition.position.y + selfDiff.y, transform.position.z);

		_stompTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);
		_stompTweenSequence.Append(transform.DOMove(positionToMove, _stompTimeLength).SetUpdate(UpdateType.Fixed)
			.OnComplete(() =>
		{
			// Recovery is started from the tween callback, so the shake and effect begin on
			// impact, _stompTimeLength after the drop starts.
			StartCoroutine(Recovering_Coroutine());
		}));
	}

	private IEnumerator Recovering_Coroutine()
	{
		_tormentorWrapper.CameraShake();
		_megaStompPFX.gameObject.SetActive(true);
		_megaStompPFX.Play();

		_animator.ResetTrigger("MegaStomp");
		_animator.SetTrigger("MegaStompRecovery");
		yield return new WaitForSeconds(_recoveryTime);
		_animator.ResetTrigger("MegaStompRecovery");
		_animator.SetTrigger("Idle");
		FinishRecovering();
	}

	public void FinishRecovering()
	{
		// Calling this from outside cuts recovery short, because StopAllCoroutines cancels a
		// recovery coroutine that is still waiting.
		StopAllCoroutines();
		_isAttacking = false;
		_brain.TransitionToState("SelectAttack");
	}

	/// <summary>
	/// On exit state we stop the stomp
	/// </summary>
	public override void OnExitState()
	{
		base.OnExitState();
		// Killing the tween keeps its completion callback from starting recovery after the state
		// has changed.
		_stompTweenSequence.Kill();
		StopAllCoroutines();
		_isAttacking = false;
	}

	protected void OnRestart()
	{
		// Restart clears the guard so the next entry can stomp. It does not stop a running tween
		// or coroutine.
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
