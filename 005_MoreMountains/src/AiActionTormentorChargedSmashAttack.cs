/*
 * Extends the tormentor's smash attack with a charge effect and a travelling wave projectile. The
 * overridden Attack_Coroutine captures the wave's direction toward the target and shows the charge
 * effect. It steps the animator through the telegraph and middle triggers using inherited timings,
 * then calls FinishSmashAttack. SpawnSmashWave takes a wave from the spawn pool and launches it
 * only while the inherited _isAttacking flag is set. Finishing, restarting or leaving the state
 * hides the charge effect.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Pixelplacement;
using MoreMountains.Tools;

public class AIActionTormentorChargedSmashAttack : AIActionTormentorSmashAttack
{
	[SerializeField]
	private GameObject _chargedAttackFX;

	[SerializeField]
	private GameObject _chargedAttackWave;
	[SerializeField]
	private Transform _waveSpawnPosition;

	[SerializeField]
	private float _waveSpeed = 5f;

	private Vector3 _waveDirection;
	private bool _waveIsFacingRight;

	private bool _isAttackActive;

	protected override IEnumerator Attack_Coroutine()
	{
		_isAttackActive = true;
		_chargedAttackFX.SetActive(true);
		// Direction and facing are captured once per attack, before FacePlayer. A wave spawned
		// later therefore still travels toward where the target was when the attack began.
		_waveDirection = IsFacingRight() ? Vector3.right : Vector3.left;
		_waveIsFacingRight = IsFacingRight();
		_tormentorWrapper.FacePlayer();
		_animator.SetTrigger("ChargedSmashTelegraph");

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySound("tormentor_charge_charging_and_hammer_wave", gameObject);
		}

		// The three waits run back to back. With a telegraph of 1, an attack of 0.5 and a finish
		// of 0.5 seconds, FinishSmashAttack runs 2 seconds after the coroutine starts.
		yield return new WaitForSeconds(_timeLengthTelegraphAttackTime);
		_animator.ResetTrigger("ChargedSmashTelegraph");
		_animator.SetTrigger("ChargedSmashMiddle");

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySound("tormentor_hammer_swing", gameObject);
		}

		yield return new WaitForSeconds(_attackTimeLength);

		yield return new WaitForSeconds(_finishSmashAttackAnimationTime);
		FinishSmashAttack();
	}

	public override void FinishSmashAttack()
	{
		// The charge triggers and effect are cleared before the base finish runs.
		_animator.ResetTrigger("ChargedSmashTelegraph");
		_animator.ResetTrigger("ChargedSmashMiddle");
		
		_chargedAttackFX.SetActive(false);
		_isAttackActive = false;
		base.FinishSmashAttack();
	}

	protected override void OnRestart()
	{
		base.OnRestart();
		_chargedAttackFX.SetActive(false);
	}

	public void SpawnSmashWave()
	{
		// A call after the attack has ended, or before it began, launches nothing.
		if (!_isAttacking)
		{
			return;
		}
		
		// A null result means the pool has no free instance of this prefab. That case is only
		// logged.
		GameObject newObject = BGSpawnSystem.GetNextObject(_chargedAttackWave);
		if (newObject)
		{
			Vector3 projectileSpawnPosition = _waveSpawnPosition.position;
			newObject.transform.position = projectileSpawnPosition;
			newObject.gameObject.SetActive(true);
			// The pooled body is set to Dynamic on each spawn, whatever type it had before, and
			// then given speed and direction.
			newObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
			ProjectileBallistic projectile = newObject.GetComponent<ProjectileBallistic>();
			projectile.Velocity = _waveSpeed;
			projectile.SetDirection(_waveDirection, Quaternion.Euler(0f, 0f, 0f), _waveIsFacingRight);
		}
		else
		{
			Debug.LogError("OBJECT " + _chargedAttackWave.name + " NOT AVAILABLE IN THE POOLING SYSTEM, CHECK IF IT HAS BEEN ADDED");
		}
	}

	private bool IsFacingRight()
	{
		// Equal x counts as facing right.
		if (transform.position.x <= _brain.Target.position.x)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// On exit state we stop the attack, reset the animator and hide the charge effect
	/// </summary>
	public override void OnExitState()
	{
		base.OnExitState();
		StopAllCoroutines();
		_isAttacking = false;

		Helpers.ResetParameters(_animator);
		
		_chargedAttackFX.SetActive(false);
		_isAttackActive = false;
	}
}
