/*
 * Controls a large flying shadow enemy. Each public Set method puts the animator, the enemy's own
 * hit collider, the fly speed, the patrol and defense splines and one-shot sounds into a matching
 * state. Teleporting takes three calls in order. SetTeleportHide records the time.
 * SetTelegraphShow picks a landing spot beside the first player and shows a particle there.
 * SetTeleportShow then moves the enemy onto that spot, which is carried between the calls in
 * _teleportPosition. SetDefense allows one mirrored or unmirrored dodge along the defense spline
 * per SetIdle; any later call sends the brain back to its previous state. Reset puts the enemy on
 * the first control point of the patrol spline and makes it idle.
 */
using System;
using MoreMountains.Tools;
using Pixelplacement;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MoreMountains.CorgiEngine
{
	public class AIShadowBigDarkener : MonoBehaviour
	{
		public float FlySpeedMultiplier = 1f;
		public GameObject TargetPoint;
		public Spline SplinePath;
		public Spline DefenseSplinePath;
		public float FollowSpeedMultiplier = 1.75f;
		public AIShadowEnergyLightDetector Detector;

		/// <summary>
		/// The y part is added above the player's position. The x part is added on a side picked at
		/// random.
		/// </summary>
		public Vector3 TeleportPositionOffset;
		/// <summary>
		/// Counts defense moves. It is raised in SetDefense and cleared only by SetIdle.
		/// </summary>
		[ReadOnly]
		public int DefenseUsedCounter = 0;

		[Header("Attack Collider")]
		public GameObject AttackDamageCollider;
		/// <summary>
		/// Parallel arrays indexed by the frameIndex passed to ActivateAttackCollider. Both need an
		/// entry for every index that is passed.
		/// </summary>
		public Vector2[] AttackColliderSize;
		public Vector2[] AttackColliderOffset;

		[Header("Sounds")]
		public String AttackSfxName;
		public String TeleportHideSfxName;
		public String TeleportShowSfxName;
		public String DefenseSfxName;
		public String PatrolSfxName;
		public String PatrolStopSfxName;
		public String FollowSfxName;
		public String FollowStopSfxName;
		public String DeathSfxName;

		[Header("Particles")]
		public GameObject TeleportingParticle;
		
		public GameObject DarkDeathParticle;
		
		/// <summary>
		/// Time.time when the last teleport began. It is written in SetTeleportHide and not read in
		/// this class.
		/// </summary>
		[ReadOnly]
		public float LastTeleportTime = 0;

		protected Animator _animator;
		protected CharacterFly _fly;
		protected BGCharacter _character;
		protected AIBrain _brain;

		/// <summary>
		/// Landing spot chosen by SetTelegraphShow and used by SetTeleportShow.
		/// </summary>
		protected Vector3 _teleportPosition;
		protected bool _wasStarted = false;
		/// <summary>
		/// The enemy's own hit collider, switched by EnableHitCollider and DisableHitCollider. It
		/// is separate from AttackDamageCollider.
		/// </summary>
		protected Collider2D _collider;

		protected void Awake()
		{
			_animator = this.GetComponent<Animator>();
			_collider = this.GetComponent<Collider2D>();
			_fly = this.GetComponent<CharacterFly>();
			_character = this.GetComponent<BGCharacter>();
			_brain = this.GetComponent<AIBrain>();
		}

		protected void Start()
		{
			_wasStarted = true;
			Reset();
		}

		/// <summary>
		/// Full rest state, called by Reset and OnEnable. It is the only place that resets
		/// DefenseUsedCounter, which allows SetDefense to work again.
		/// </summary>
		public void SetIdle()
		{
			EnableHitCollider();
			DefenseUsedCounter = 0;
			AttackDamageCollider.SetActive(false);
			TeleportingParticle.SetActive(false);
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Wait");
			_fly.MovementSpeedMultiplier = FlySpeedMultiplier;
			// The patrol and follow stop cues are played as one-shot sounds. An empty name skips
			// its cue.
			if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject) ;
			}
			if (FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, this.gameObject) ;
			}

			SplinePath.SetActive(false);
			DefenseSplinePath.SetActive(false);
		}

		public void SetPatrol()
		{
			EnableHitCollider();
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Walk");
			_fly.MovementSpeedMultiplier = FlySpeedMultiplier;
			if (PatrolSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolSfxName, this.gameObject) ;
			}
			if (FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, this.gameObject) ;
			}

			// The patrol spline is active only in the patrol state. Every other Set method that
			// touches the splines turns it off.
			SplinePath.SetActive(true);
			DefenseSplinePath.SetActive(false);
		}

		public void SetFollow()
		{
			EnableHitCollider();
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Follow");
			// Following uses FollowSpeedMultiplier instead of FlySpeedMultiplier.
			_fly.MovementSpeedMultiplier = FollowSpeedMultiplier;
			if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject) ;
			}
			if (FollowSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowSfxName, this.gameObject) ;
			}
			SplinePath.SetActive(false);
			DefenseSplinePath.SetActive(false);
		}

		public void SetTeleportHide()
		{
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("TeleportHide");

			if (PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(TeleportHideSfxName, gameObject);
			}
			if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject) ;
			}
			if (FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, this.gameObject) ;
			}

			// Records the time the teleport started.
			LastTeleportTime = Time.time;

			SplinePath.SetActive(false);
			DefenseSplinePath.SetActive(false);
		}

		public void SetTelegraphShow()
		{
			// Example: the player is at (10, 2) and the offset is (3, 1.5). Then y becomes 3.5.
			// Half the time x becomes 13 and the enemy faces left; otherwise x becomes 7 and it
			// faces right. Either way it faces the player.
			_teleportPosition = Singleton<LevelManager>.Instance.Players[0].gameObject.transform.position;
			_teleportPosition.y += TeleportPositionOffset.y;
			if (Random.Range(0f, 1f) < 0.5f)
			{
				_teleportPosition.x += TeleportPositionOffset.x;
				_character.Face(Character.FacingDirections.Left);
			}
			else
			{
				_teleportPosition.x -= TeleportPositionOffset.x;
				_character.Face(Character.FacingDirections.Right);
			}

			// The particle marks the landing spot before the enemy moves there.
			TeleportingParticle.SetActive(true);
			TeleportingParticle.transform.position = _teleportPosition;
			
			if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject) ;
			}
			if (FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, this.gameObject) ;
			}
		}

		public void SetTeleportShow()
		{
			// Must follow SetTelegraphShow. Otherwise _teleportPosition holds an old spot, or the
			// zero vector if none was ever chosen.
			this.gameObject.transform.position = _teleportPosition;
			TeleportingParticle.SetActive(false);
			Helpers.ResetParameters(_animator);

			_animator.SetTrigger("TeleportShow");
			
			if (PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(TeleportShowSfxName, gameObject);
			}
			if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject) ;
			}
			if (FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, this.gameObject) ;
			}
		}

		public void SetAttack()
		{
			TeleportingParticle.SetActive(false);
			EnableHitCollider();
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Attack");
			
			if (AttackSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);
			}
			if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject) ;
			}
			if (FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, this.gameObject) ;
			}

			SplinePath.SetActive(false);
			DefenseSplinePath.SetActive(false);
		}

		/// <summary>
		/// Example: frameIndex 1 gives the box AttackColliderSize[1] and AttackColliderOffset[1].
		/// An index outside either array throws IndexOutOfRangeException.
		/// </summary>
		public void ActivateAttackCollider(int frameIndex)
		{
			AttackDamageCollider.SetActive(true);
			AttackDamageCollider.GetComponent<BoxCollider2D>().size = AttackColliderSize[frameIndex];
			AttackDamageCollider.GetComponent<BoxCollider2D>().offset = AttackColliderOffset[frameIndex];
		}

		public void InactivateAttackCollider()
		{
			AttackDamageCollider.SetActive(false);
		}

		public void EnableHitCollider() {
			_collider.enabled = true;
		}

		public void DisableHitCollider()
		{
			_collider.enabled = false;
		}

		public void SetDefense()
		{
			TeleportingParticle.SetActive(false);
			EnableHitCollider();
			// A limit of 1 allows one defense move between calls to SetIdle.
			if (DefenseUsedCounter < 1)
			{
				DefenseUsedCounter += 1;
				// true keeps the defense spline as drawn. Each check below can only set it to
				// false, so any one threat to the left of the enemy mirrors the path.
				var bombDirr = true;
				// The dash case applies only when the enemy is to the right of the first player.
				if (Detector.IsPlayerDashingIntoEnemy() && this.gameObject.transform.position.x > Singleton<LevelManager>.Instance.Players[0].gameObject.transform.position.x)
				{
					bombDirr = false;
				}
			
				// SimpleBombCheck selects GetEnergyBombNearby. Otherwise only the first entry of
				// EnergyBombsNearby is compared, and only when the list is not empty.
				if (Detector.SimpleBombCheck)
				{
					var bomb = Detector.GetEnergyBombNearby();
					if (bomb != null && this.gameObject.transform.position.x > bomb.transform.position.x)
					{
						bombDirr = false;
					}
				}
				else if (Detector.EnergyBombsNearby.Count > 0 && (this.gameObject.transform.position.x > Detector.EnergyBombsNearby[0].transform.position.x))
				{
					bombDirr = false;
				}

				// Example: the enemy is at x=5 and the bomb at x=2, so bombDirr is false. A scale
				// of (-1, 1, 1) then mirrors the spline horizontally.
				DefenseSplinePath.transform.localScale = bombDirr ? Vector3.one : new Vector3(-1, 1, 1);
				DefenseSplinePath.ResetFollower(0, false, false);
				DefenseSplinePath.SetActive(true);
				SplinePath.SetActive(false);

				if (DefenseSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.PlaySound(DefenseSfxName, this.gameObject);
				}

				if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject);
				}
				if (FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, this.gameObject);
				}
			}
			else
			{
				// Once the defense has been used, a further call just returns the brain to the
				// state it left.
				_brain.TransitionToState(_brain.PreviousStateName);
			}
		}

		/// <summary>
		/// Unlike SetWait, this sets no animator trigger. It moves the brain into "Wait" itself,
		/// after hiding the teleport particle and the damage collider.
		/// </summary>
		protected void StartWait()
		{
			TeleportingParticle.SetActive(false);
			EnableHitCollider();
			AttackDamageCollider.SetActive(false);
			_brain.TransitionToState("Wait");
			if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject) ;
			}
			if (FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, this.gameObject) ;
			}

			SplinePath.SetActive(false);
			DefenseSplinePath.SetActive(false);
		}

		public void SetWait()
		{
			TeleportingParticle.SetActive(false);
			EnableHitCollider();
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Wait");
			if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject) ;
			}
			if (FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, this.gameObject) ;
			}

			SplinePath.SetActive(false);
			DefenseSplinePath.SetActive(false);
		}

		/// <summary>
		/// The death sound is played on the particle's object rather than on the enemy. Reset's
		/// StopAllSoundsOnGameObject targets the enemy's own object, so it does not cut this sound.
		/// </summary>
		public void OnDeath()
		{
			var deathParticle = Helpers.PlayParticle(DarkDeathParticle, this.gameObject, false);
			deathParticle.gameObject.SetActive(true);
			SplinePath.SetActive(false);
			DefenseSplinePath.SetActive(false);
			TeleportingParticle.SetActive(false);
			
			if (DeathSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(DeathSfxName, deathParticle.gameObject);
			}
		}

		/// <summary>
		/// Does nothing before Start. It moves the enemy to child 0 of the patrol spline, makes it
		/// idle, and then stops every sound on this object.
		/// </summary>
		public void Reset()
		{
			if (_wasStarted)
			{
				base.transform.position = SplinePath.transform.GetChild(0).transform.position;
				SetIdle();
				if (PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
				}
			}
		}

		/// <summary>
		/// From the second enable on, it comes back idle. Only the first enable happens before
		/// Start.
		/// </summary>
		protected void OnEnable()
		{
			if (_wasStarted)
			{
				SetIdle();
			}
		}
		
		protected void OnDisable()
		{
			if (_wasStarted)
			{
				Reset();
			}
		}
	}
}
