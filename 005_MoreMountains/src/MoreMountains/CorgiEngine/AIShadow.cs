/*
 * Drives the presentation side of a flying shadow enemy as its AI changes state. Each public Set
 * method does the same kind of work: it swaps animator triggers, sets the CharacterFly speed
 * multiplier, turns spline paths on or off and starts looped or one-shot sounds. SetAttack builds
 * two paths from the current positions: the attack path runs from the enemy to the first player,
 * and the return path runs back the other way. Reset, OnEnable and OnDisable send the brain back
 * to InitialState and stop the looped sound. They only act once Start has run, which is after
 * Awake has cached the components.
 */
using System;
using MoreMountains.Tools;
using Pixelplacement;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class AIShadow : MonoBehaviour
	{
		public float FlySpeedMultiplier = 1f;
		public Spline PatrolSplinePath;
		public float AttackSpeedMultiplier = 1.75f;

		public Spline AttackSplinePath;
		public Spline BackToPatrolSplinePath;
		public GameObject AttackDamageCollider;
		public GameObject TargetPoint;
		public GameObject TargetPoint2;
		public String InitialState = "";

		[Header("Sounds")]
		public String AttackSfxName;
		public String IdleSfxName;
		public String FollowSfxName;

		protected Animator _animator;
		protected CharacterFly _fly;
		protected AIBrain _brain;

		protected bool _isMoving = false;
		protected bool _isFollowing = false;
		protected bool _isRunningAway = false;
		
		/// <summary>
		/// Handle of the current looped sound. It is passed into every PlayLoopedSound call and
		/// replaced by the returned value. Reset stops it and sets it back to 0.
		/// </summary>
		protected uint _loopSfxId = 0;
		/// <summary>
		/// Unity calls OnEnable before Start on the first enable. This flag stops that first
		/// OnEnable from changing the brain state; Start's Reset does it instead.
		/// </summary>
		protected bool _wasStarted = false;

		/// <summary>
		/// Captured only when a run-away begins while the enemy is neither following nor already
		/// running away.
		/// </summary>
		protected Vector3 _posBeforeFollow;

		protected void Awake()
		{
			_animator = this.GetComponent<Animator>();
			_fly = this.GetComponent<CharacterFly>();
			_brain = this.GetComponent<AIBrain>();
		}

		protected void Start()
		{
			_wasStarted = true;
			Reset();
		}

		public void SetIdle()
		{
			SetAnimationsTriggersOff();
			_animator.SetTrigger("Wait");
			_fly.MovementSpeedMultiplier = FlySpeedMultiplier;

			// An empty sound name skips the sound, and so does a missing SoundManager.
			if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				_loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(IdleSfxName, _loopSfxId, this.gameObject) ;
			}

			_isFollowing = false;
			_isRunningAway = false;
		}

		public void SetPatrol()
		{
			PatrolSplinePath.SetActive(true);
			SetAnimationsTriggersOff();
			_animator.SetTrigger("Walk");
			_fly.MovementSpeedMultiplier = FlySpeedMultiplier;
			
			if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				_loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(IdleSfxName, _loopSfxId, this.gameObject) ;
			}
			
			_isFollowing = false;
			_isRunningAway = false;
		}

		public void SetAttack()
		{
			_fly.MovementSpeedMultiplier = AttackSpeedMultiplier;
			PatrolSplinePath.SetActive(false);
			// Both paths use the first player's position, read once here.
			var lastPosPlayer = Singleton<LevelManager>.Instance.Players[0].gameObject.transform.position;
			// On each path, child 0 is the start point and child 1 is the end point. The attack
			// path runs from where the enemy is now to where the player is.
			AttackSplinePath.transform.GetChild(0).gameObject.transform.position = this.transform.position;
			AttackSplinePath.transform.GetChild(1).gameObject.transform.position = lastPosPlayer;
			AttackSplinePath.ResetFollower(0, false, false);
			AttackSplinePath.SetActive(true);
			// The return path is the attack path reversed: from the player's old spot back to
			// where the attack began.
			BackToPatrolSplinePath.transform.GetChild(0).gameObject.transform.position = lastPosPlayer;
			BackToPatrolSplinePath.transform.GetChild(1).gameObject.transform.position = this.transform.position;
			SetAnimationsTriggersOff();
			_animator.SetTrigger("Attack");

			if (PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);
			}
			_isRunningAway = false;
		}

		public void SetBackToPatrol()
		{
			// Resets the attack path's follower before starting the return path.
			AttackSplinePath.ResetFollower(0, true, false);
			BackToPatrolSplinePath.ResetFollower(0, false, false);
			BackToPatrolSplinePath.SetActive(true);
		}

		public void SetWait()
		{
			AttackSplinePath.ResetFollower(0, true, false);
			PatrolSplinePath.SetActive(true);
		}

		public void SetRunAwayFromBomb()
		{
			_animator.SetTrigger("Follow");
			if (FollowSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				_loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(FollowSfxName, _loopSfxId, this.gameObject) ;
			}

			// TargetPoint is pinned only on the first call of a run-away streak. Repeated calls
			// leave it where it was.
			if (!_isRunningAway)
			{
				TargetPoint.transform.position = base.gameObject.transform.position;
			}

			if (!_isFollowing && !_isRunningAway)
			{
				_posBeforeFollow = base.gameObject.transform.position;
			}

			_isRunningAway = true;
			// TargetPoint2 is moved on every call, to 0.96 units above the enemy's current
			// position.
			var posTrans = base.gameObject.transform.position;
			posTrans.y += 0.96f;
			TargetPoint2.transform.position = posTrans;
		}

		/// <summary>
		/// Clears all four triggers so that a trigger left over from an earlier state cannot fire
		/// after the new one.
		/// </summary>
		protected void SetAnimationsTriggersOff()
		{
			_animator.ResetTrigger("Wait");
			_animator.ResetTrigger("Walk");
			_animator.ResetTrigger("Follow");
			_animator.ResetTrigger("Attack");
		}

		public void ActivateAttackCollider()
		{
			AttackDamageCollider.SetActive(true);
		}

		/// <summary>
		/// Hides the damage collider, plays the Wait animation and moves the brain into its "Wait"
		/// state, restarting the idle loop sound.
		/// </summary>
		protected virtual void StartWait()
		{
			AttackDamageCollider.SetActive(false);
			SetAnimationsTriggersOff();
			_animator.SetTrigger("Wait");
			_brain.TransitionToState("Wait");
			if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				_loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(IdleSfxName, _loopSfxId, this.gameObject) ;
			}
		}

		/// <summary>
		/// Does nothing before Start. If InitialState is empty, the brain keeps its current state.
		/// If there is no SoundManager, _loopSfxId is kept.
		/// </summary>
		public void Reset()
		{
			if (_wasStarted)
			{
				if (InitialState != "")
				{
					_brain.TransitionToState(InitialState);
				}
				
				if (PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.StopLoopedSound(_loopSfxId);
					_loopSfxId = 0;
				}
			}
		}

		protected void OnEnable()
		{
			if (_wasStarted && InitialState != "")
			{
				_brain.TransitionToState(InitialState);
			}
		}
		
		/// <summary>
		/// Disabling runs Reset, so the looped sound stops while the object is inactive.
		/// </summary>
		protected void OnDisable()
		{
			if (_wasStarted)
			{
				Reset();
			}
		}
	}
}
