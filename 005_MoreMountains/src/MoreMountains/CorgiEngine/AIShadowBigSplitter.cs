/*
 * Drives a flying enemy through idle, patrol, follow, attack, defense and split-on-death
 * behaviour, with its AI brain's node tree calling the public Set methods to enter each state.
 * Most state methods reset the animator parameters, fire one trigger, set the CharacterFly speed
 * multiplier, play sounds through the SoundManager singleton and switch the patrol or defense
 * spline on or off. SetDefense asks the light detector where a dashing player or nearby bomb is,
 * mirrors the dodge spline to match, and allows one defense until SetIdle clears the counter.
 * OnDeath pulls pooled shadows and prepares them to chase the player. Reset, run from Start and
 * OnDisable, returns the enemy to the first point of the patrol spline in its idle state.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using DG.Tweening;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class AIShadowBigSplitter : MonoBehaviour
	{
        public GameObject TargetPoint;
        /// <summary>
        /// Patrol path: SetPatrol enables it, the idle, follow, attack, defense and death paths
        /// disable it, and Reset teleports the enemy to its first child.
        /// </summary>
        public Pixelplacement.Spline SplinePath;
        /// <summary>
        /// Dodge path for SetDefense; its X scale is set to +1 or -1 to mirror it toward the side
        /// the threat comes from.
        /// </summary>
        public Pixelplacement.Spline DefenseSplinePath;

		/// <summary>
		/// Supplies the dash and bomb checks that SetDefense uses to choose the dodge direction.
		/// </summary>
		public AIShadowEnergyLightDetector Detector;
		/// <summary>
		/// Defenses used since the last SetIdle; SetDefense only dodges while this is below 1, so
		/// one dodge is allowed per idle cycle.
		/// </summary>
		[ReadOnly]
		public int DefenseUsedCounter = 0;

        /// <summary>
        /// Fly speed multiplier for idle and patrol; SetFollow swaps in FollowSpeedMultiplier.
        /// </summary>
        public float FlySpeedMultiplier = 1f;
        public float FollowSpeedMultiplier = 1.75f;

		[Header("Split Death")]
		public GameObject Shadows;
        /// <summary>
        /// Number of pooled shadows OnDeath tries to spawn; a pool miss lowers the actual count.
        /// </summary>
        public int ShadowsNumber = 2;
        /// <summary>
        /// Added to each shadow's local position after it is placed at this enemy's world position.
        /// </summary>
        public Vector3 SpawnShadowOffset;


        [Header("Attack Collider")]
        public GameObject AttackDamageCollider;
        /// <summary>
        /// Indexed by the frame passed to ActivateAttackCollider; both arrays must have an entry at
        /// every frame index used.
        /// </summary>
        public Vector2[] AttackColliderSize;
		public Vector2[] AttackColliderOffset;

        [Header("Sounds")]
        public string AttackSfxName;
		public string IdleSfxName;
		public string PatrolSfxName;
        public string PatrolStopSfxName;
        public string FollowSfxName;
        public string FollowStopSfxName;
        public string DefenseSfxName;
        public string SplitDeathSfxName;


        // Component
        protected Animator _animator;
        protected CharacterFly _fly;
        protected AIBrain _brain;

        /// <summary>
        /// Set in Start; Unity runs OnEnable before Start, so this guard keeps the first OnEnable
        /// from calling SetIdle on a half-initialised object.
        /// </summary>
        protected bool _wasStarted = false;



        #region SETUP
        /// <summary>
        /// Caches the animator, flight and brain components that every state method uses.
        /// </summary>
        protected void Awake()
        {
            _animator = GetComponent<Animator>();
            _fly = GetComponent<CharacterFly>();
            _brain = GetComponent<AIBrain>();
        }

        protected void Start()
        {
            // Must be set before Reset, which does nothing while the flag is false.
            _wasStarted = true;
            Reset();
        }
		#endregion SETUP

		#region CALL BACKS

		#region NODE TREE CALL BACK
		// call from node tree
		public void SetIdle()
		{            
			// Re-arms the single defense for the next SetDefense call.
			DefenseUsedCounter = 0;
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Wait");
            _fly.MovementSpeedMultiplier = FlySpeedMultiplier;

            // Plays the patrol and follow stop sounds so whichever movement sound was active is
            // ended on entering idle.
            if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject);
            }
            if (FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, this.gameObject);
            }

            // Idle leaves the enemy on neither path.
            SplinePath.SetActive(false);
            DefenseSplinePath.SetActive(false);
        }
        
		public void SetPatrol()
		{
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            _fly.MovementSpeedMultiplier = FlySpeedMultiplier;


            if (PatrolSfxName != "")
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolSfxName, this.gameObject);
            }
            if (FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, this.gameObject);
            }

            // Only the patrol spline is active while patrolling.
            SplinePath.SetActive(true);
            DefenseSplinePath.SetActive(false);
        }
        
		public void SetFollow()
		{
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Follow");
            // Following uses its own faster multiplier; idle and patrol set it back.
            _fly.MovementSpeedMultiplier = FollowSpeedMultiplier;

            if (FollowSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FollowSfxName, this.gameObject);
            }

            SplinePath.SetActive(false);
            DefenseSplinePath.SetActive(false);
        }
        
		public void SetAttack()
		{
            SplinePath.SetActive(false);
            DefenseSplinePath.SetActive(false);

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Attack");

            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, this.gameObject);
            }
        }

        /// <summary>
        /// The animation frame picks the collider shape, e.g. frameIndex 2 applies
        /// AttackColliderSize[2] and AttackColliderOffset[2].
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

        public void SetDefense()
		{
			// check if we need to change the X position and direction. 
			if (DefenseUsedCounter < 1)
			{
                SplinePath.SetActive(false);
                // Defaults to the unmirrored path; each later check can only switch this to false,
                // never back to true.
                bool newSplitterIsFacingRight = true;

                // Example: enemy at x=5 and the player dashing toward it from x=3 gives false, so
                // the path is mirrored.
                if (Detector.IsPlayerDashingIntoEnemy() && (gameObject.transform.position.x > LevelManager.Instance.Players[0].gameObject.transform.position.x))
				{
					newSplitterIsFacingRight = false;
				}

				// In simple mode the bomb comes from a distance check on the player's bomb;
				// otherwise the first bomb in the detector's trigger list is used.
				if (Detector.SimpleBombCheck)
				{
					GameObject bomb = Detector.GetEnergyBombNearby();
					if(bomb!=null && gameObject.transform.position.x > bomb.transform.position.x)
                    {
                        newSplitterIsFacingRight = false;
                    }
                }
				else if(Detector.EnergyBombsNearby.Count>0 && gameObject.transform.position.x > Detector.EnergyBombsNearby[0].transform.position.x)
				{
					newSplitterIsFacingRight = false;
				}
                // True keeps scale (1,1,1); false mirrors the path horizontally with (-1,1,1).
                DefenseSplinePath.transform.localScale = (newSplitterIsFacingRight) ? Vector3.one : new Vector3(-1, 1, 1);

                if (DefenseSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                {
                    PersistentSingleton<SoundManager>.Instance.PlaySound(DefenseSfxName, this.gameObject);
                }
                // The follower is reset before the spline is enabled.
                DefenseSplinePath.ResetFollower(0);
                DefenseSplinePath.SetActive(true);

                SplinePath.SetActive(false);

                // Any later SetDefense before the next SetIdle takes the else branch and returns
                // to the previous brain state.
                DefenseUsedCounter++;
            }
            else
			{
				// defense already used means we go back to whichever state we were in before the defense
				_brain.TransitionToState(_brain.PreviousStateName);
			}
		}

		#endregion NODE TREE CALL BACK

		#region OTHER CALL BACK
		/// <summary>
		/// Unlike SetWait, this also turns off the patrol spline and sends the brain to its "Wait"
		/// state instead of firing the animator trigger directly.
		/// </summary>
		protected virtual void StartWait()
		{
			SplinePath.SetActive(false);
			DefenseSplinePath.SetActive(false);
			AttackDamageCollider.SetActive(false);
			_brain.TransitionToState("Wait");

            if (IdleSfxName != "")
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, this.gameObject);
            }
            if (FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, this.gameObject);
            }

        }

		public void SetWait()
		{            
			// Leaves the patrol spline as it is; only the dodge path and attack collider are
			// turned off.
			DefenseSplinePath.SetActive(false);
            AttackDamageCollider.SetActive(false);

            Helpers.ResetParameters(_animator);			
			_animator.SetTrigger("Wait");
            if (IdleSfxName != "")
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, this.gameObject);
            }
            if (FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, this.gameObject);
            }
        }

		// called as a starting point by the enemy script on health 0 (or when killed by bomb)
		public void OnDeath()
		{
			// Both paths are stopped before the shadows are spawned at this position.
			SplinePath.SetActive(false);
			DefenseSplinePath.SetActive(false);

			if (SplitDeathSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				// The sound is attached to the root object.
				PersistentSingleton<SoundManager>.Instance.PlaySound(SplitDeathSfxName, this.gameObject.transform.root.gameObject);
			}

			// With ShadowsNumber 2, shadow 0 gets an X scale of -1 on its second child and shadow
			// 1 gets +1, so the pair face opposite ways.
			for (int i = 0; i<ShadowsNumber; i++)
			{
                // Pooled object taken inactive; a null result skips this shadow.
                GameObject spawnedShadow = CFX_SpawnSystem.GetNextObject(Shadows, false);
                if (spawnedShadow)
                {
                    spawnedShadow.transform.position = this.gameObject.transform.position;
					spawnedShadow.transform.localPosition += SpawnShadowOffset;
                    // Child 0 carries the brain, flight, collider and chaser components; child 1
                    // only has its scale set for facing.
                    spawnedShadow.transform.GetChild(0).GetComponent<AIBrain>().SetPlayerAsTargetOnStart = true;
					Transform t = spawnedShadow.transform.GetChild(1).transform;
					Vector3 localS = t.localScale;
					localS.x = (i == 0) ? -1 : 1;
					t.localScale = localS;
                    CharacterFly cf = spawnedShadow.transform.GetChild(0).GetComponent<CharacterFly>();
                    // Pooled objects are reused, so speed modifiers, colliders and the cut-scene
                    // flag are set explicitly each time.
                    cf.HorizontalSpeedModifier = 1.0f;
                    cf.VerticalSpeedModifier = 1.0f;
                    cf.MovementSpeedMultiplier = 1.0f;
                    spawnedShadow.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
                    spawnedShadow.transform.GetChild(0).GetComponent<AIShadowInfectedChaser>().IsCutSceneBanishShadow = false;

                    ActivateOnDistanceMovingEnemy ma =  spawnedShadow.GetComponent<ActivateOnDistanceMovingEnemy>();
                    // Activated only after it has been fully configured.
                    spawnedShadow.gameObject.SetActive(true);
                    spawnedShadow.GetComponent<Collider2D>().enabled = true;
                    
                }
            }
        }
        #endregion  OTHER CALL BACK
        #endregion CALL BACKS

        // Reset is help on spawn
        // this is called when death and always when object is spawn
        public void Reset()
        {
            if (_wasStarted)
            {
                // Teleports to the patrol spline's first point before going idle.
                this.gameObject.transform.position = SplinePath.transform.GetChild(0).transform.position;

                SetIdle();
                if (PersistentSingleton<SoundManager>.Instance != null)
                {
                    // Runs after SetIdle, so it also cuts the stop sounds SetIdle has just
                    // started.
                    PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(this.gameObject);
                }
            }
        }

        protected void OnEnable()
        {
            if (_wasStarted)
            {
                // A re-enabled object, such as one reused from a pool, re-enters idle.
                SetIdle();
            }
        }

        protected void OnDisable()
        {
            if (_wasStarted)
            {
                // Disabling resets position and sounds, so the next enable starts from the patrol
                // start.
                Reset();
            }
        }
    }
}
