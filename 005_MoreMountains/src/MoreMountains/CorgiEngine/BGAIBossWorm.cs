/*
 * Runs a worm boss as a timed state machine, advanced by Spine animation events and a shared
 * countdown. The boss crawls until it leaves its bounds or the player gets far enough away, then
 * buries, waits hidden, surfaces near the player and jumps out. If DoUnarmor is called during the
 * jump-out, its healthy blobs lose their armor and BlobDamage can land one hit before it buries
 * again. Otherwise it goes to a standing attack and back to crawling. Each blob animates on Spine
 * track index plus one, with the body on track 0.
 */
using System;
using UnityEngine;
using MoreMountains.Tools;
using Spine;
using Spine.Unity;
using Com.LuisPedroFonseca.ProCamera2D;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Per-blob data: a Spine slot, four colliders that the boss switches as groups in each phase,
	/// the animations played on this blob's own track, and a health state that the boss creates in
	/// Start.
	/// </summary>
	[Serializable]
    public class Blob
    {
        [SpineSlot]
        public string blobSlot;
        public PolygonCollider2D PhysicsCollider;
        public PolygonCollider2D HitCollider;
        public PolygonCollider2D StompCollider;
        public PolygonCollider2D UnarmorCollider;
        [SpineAnimation]
        public string BlobArmorAnimation = "";

        [SpineAnimation]
        public string BlobUnarmorAnimation = "";

        [SpineAnimation]
        public string BlobDamageAnimation = "";
        /// <summary>
        /// Each blob starts Healthy in the boss's Start and becomes Damaged in BlobDamage.
        /// </summary>
        public enum BlobStates { Healthy, Damaged }

        public MMStateMachine<BlobStates> BlobState;
    }
	public class BGAIBossWorm : MonoBehaviour
    {
        #region Boss States
        /// <summary>
        /// Bury and StandAttack end on Spine events, and Walk ends in Move. WaitAfterBury,
        /// PrepareJumpOut, JumpOut, WaitAfterUnarmor and WaitAfterDamage end in Update when
        /// _timerWait runs out.
        /// </summary>
        public enum BossStates { Wait, Walk, Bury, WaitAfterBury, PrepareJumpOut, JumpOut, WaitAfterJumpOut, StandAttack, WaitAfterUnarmor, WaitAfterDamage }
        
        public MMStateMachine<BossStates> BossState;
		[ReadOnly]
		public string State;
        #endregion
        
        #region Time parameters  
        
		[Space(10)]	
		[Header("AI Time parameters")]

        public float TimeWaitAfterBury = 1f;
        public float TimeWaitBeforeJumpOut = 0.5f;
        public float TimeWaitAfterJumpOut = 1f;
        public float TimeWaitAfterUnarmor = 1f;
		public float TimeWaitAfterDamage = 1f;
		/// <summary>
		/// Shared countdown, reduced by Time.deltaTime every frame in every state. Each waiting
		/// state sets it on entry, and Update moves on once it reaches zero or less.
		/// </summary>
		[ReadOnly]
		public float _timerWait;
		/// <summary>
		/// Time.time of the last unarmor. BlobDamage ignores hits until _isUnarmoredTimeDelay
		/// seconds have passed after it.
		/// </summary>
		protected float _isUnarmoredTime;
		protected const float _isUnarmoredTimeDelay = 0.1f;
        #endregion
        
        #region Distance parameters
        
		[Space(10)]	
		[Header("AI Distance parameters")]
        public float DistanceFromPlayerToBury = 2.5f;
		public float WalkSpeed = 0.01f;
        /// <summary>
        /// Only its sign is used for walking. JumpOut sets it to the player's x minus the boss's x,
        /// so the boss crawls toward where the player was when it surfaced.
        /// </summary>
        protected float _moveDirection  = 1f;
        
        #endregion
        
        #region Booleans

        protected bool debug = false;
        [ReadOnly]
        public bool _isArmored;
        /// <summary>
        /// Allows one blob hit per surfacing: BlobDamage sets it, and DoArmor clears it when the
        /// next jump-out is prepared.
        /// </summary>
        protected bool _gotDamageInCurrentRound;
        #endregion

        #region Effects

        [Space(10)]	
		[Header("Effects")]
        public GameObject DamageEffect;
        public GameObject UnarmEffect;
#endregion
        
        #region Inspector references

        [Header("References")]

        public GameObject LeftCollider;
        public GameObject RightCollider;
        /// <summary>
        /// Horizontal player distance is measured from this object's x rather than from the boss's
        /// own transform.
        /// </summary>
        public GameObject HeadCollider;
        public GameObject RootObject;
        public GameObject UndergroundEffect;
		public ShakePreset ShakePresetBeforeJumpOut;
		
        [Header("Blobs definition")]
		public Blob[] Blobs;
        
        #endregion
        
        #region Animations
        
        [Header("Animations")]

        public SkeletonAnimation skeletonAnimation;
        public AnimationState spineAnimationState;
        public Skeleton skeleton;

        [SpineAnimation]
        public string CrawlAnimation;
        [SpineAnimation]
        public string BuryAnimation;
        [SpineAnimation]
        public string JumpOutAnimation;
        [SpineAnimation]
        public string StandAttackAnimation;
        [SpineAnimation]
        public string StandHitAnimation;
        #endregion
        
        #region Sounds
        
		[Header("Sounds")]
        public string CrawlSfxName;
        public string BurySfxName;
        public string PrepareJumpOutSfxName;
        public string JumpOutSfxName;
        public string StandAttackSfxName;
        public string StandHitSfxName;            
		#endregion
		
		#region Protected variables

		protected float _distanceToPlayerHorizontal;
		protected BGHealth _bgHealth;
		protected int _blobsDamagedCount;
		/// <summary>
		/// Every blob loop runs over this count, so Blobs needs at least four entries.
		/// </summary>
		private const int _blobsCount = 4;
		protected ParticleSystem _damageEffectParticle;
		protected AudioSource _crawlSfx;
		#endregion  
		protected void Start()
        {
            _bgHealth = gameObject.GetComponent<BGHealth>();
            spineAnimationState = skeletonAnimation.AnimationState;
            skeleton = skeletonAnimation.Skeleton;
            for (int i = 0; i < _blobsCount; i++)
            {
                Blobs[i].BlobState = new MMStateMachine<Blob.BlobStates>(gameObject, true);
                Blobs[i].BlobState.ChangeState(Blob.BlobStates.Healthy);
            }

            _blobsDamagedCount = 0;
            
            _isArmored = true;
            // Spine events end the bury, the stand attack and the hit reaction through
            // HandleEvent.
            skeletonAnimation.state.Event += HandleEvent;

            BossState = new MMStateMachine<BossStates>(gameObject, false);
            BossState.ChangeState(BossStates.Walk);
            if(debug)	                   Debug.Log("State Walk");
            
            // The underground effect is shown only while the boss waits to jump out.
            UndergroundEffect.SetActive(false);
            UndergroundEffect.GetComponent<ParticleSystem>().Stop();

            // Stomp, unarmor and physics colliders start off; hit colliders keep their scene
            // setting.
            DisableStompColliders();
            DisableUnarmorColliders();
			
			DisablePhysicsColliders();
        }

        protected void Update()
        {
            _timerWait -= Time.deltaTime;
            // Positive when the player is to the right of the head; for example, a player at x 10
            // and a head at x 6 give 4.
            _distanceToPlayerHorizontal = (LevelManager.Instance.Players[0].transform.position).x - HeadCollider.transform.position.x;
            
            if (BossState.CurrentState == BossStates.Walk)
            {
                Move();
            }
            else
            {
                StopCrawlSound();
            }
            
            // Each waiting state moves on once the timer reaches zero: WaitAfterBury to
            // PrepareJumpOut, PrepareJumpOut to JumpOut, JumpOut to StandAttack, WaitAfterUnarmor
            // to AfterUnarmor, and WaitAfterDamage back to Bury.
            if (BossState.CurrentState == BossStates.WaitAfterBury)
            {
                if(_timerWait <= 0)
                {
                    PrepareJumpOut();
                }
			}
			else if (BossState.CurrentState == BossStates.PrepareJumpOut)
			{
				if (_timerWait <= 0)
				{
					JumpOut();
				}
			}
            else if (BossState.CurrentState == BossStates.JumpOut)
            {
                if(_timerWait <= 0)
                {
                    StartStandAttack();
                }
            }
            else if (BossState.CurrentState == BossStates.WaitAfterUnarmor)
            {
                if(_timerWait <= 0)
                {
                    AfterUnarmor();
                }
            }
            else if (BossState.CurrentState == BossStates.WaitAfterDamage)
            {
                if(_timerWait <= 0)
                {
                    Bury();
                }
            }
        }

        /// <summary>
        /// Reacts only to the event names AttackEnd, BuryEnd and StandHitEnd, raised by the Spine
        /// animations; any other event is only logged when debug is on.
        /// </summary>
        protected void HandleEvent(TrackEntry entry, Event e)
        {
            if(debug)	    Debug.Log("Event "+e.Data.Name);
            if (e.Data.Name == "AttackEnd")
            {
                AttackEnded();
            }
            
            if (e.Data.Name == "BuryEnd")
            {
                WaitAfterBury();
            }
            
            if (e.Data.Name == "StandHitEnd")
            {
	            StandHitEnd();
            }
        }

        #region Crawling logic
        
        protected void Move()
        {
            PlayCrawlSound();
            if (BossState.CurrentState == BossStates.Walk)
            {
                // WalkSpeed is in units per second because it is scaled by deltaTime. Mathf.Sign
                // returns 1 for 0, so a zero direction walks right.
                gameObject.transform.Translate(Mathf.Sign(_moveDirection) * WalkSpeed * Time.deltaTime, 0f, 0f);
                // Leaving the bounds forces a bury. Inside them, the boss also buries once the
                // player, who must be inside the bounds too, is more than DistanceFromPlayerToBury
                // away: a distance of 4 against 2.5 buries, while a closer player keeps it
                // crawling.
                if (gameObject.transform.position.x > RightCollider.transform.position.x ||
                    gameObject.transform.position.x < LeftCollider.transform.position.x)
                {
                    Bury();
                }
                else if ((LevelManager.Instance.Players[0].transform.position).x >
                         LeftCollider.transform.position.x &&
                         (LevelManager.Instance.Players[0].transform.position).x < RightCollider.transform.position.x &&
                         Mathf.Abs(_distanceToPlayerHorizontal) > DistanceFromPlayerToBury)
                {
                    Bury();
                }   
            }
        }

        /// <summary>
        /// The Bury state has no timer; it ends when BuryAnimation raises its BuryEnd event. This
        /// is reached from Move and from WaitAfterDamage.
        /// </summary>
        protected void Bury()
        {
            if(debug)	Debug.Log("State Bury");
            BossState.ChangeState(BossStates.Bury);
	        spineAnimationState.SetAnimation(0, BuryAnimation, false);
			
	        SoundManager.Instance.PlaySound(BurySfxName, gameObject);
        }
        
        protected void WaitAfterBury()
        {
            if(debug)	Debug.Log("State WaitAfterBury");
            BossState.ChangeState(BossStates.WaitAfterBury);
	        _timerWait = TimeWaitAfterBury;

	        // The whole skeleton is hidden while the boss is underground; JumpOut shows it again.
	        skeletonAnimation.gameObject.SetActive(false);
        }
        
        #endregion
        
        #region JumpOut logic

        /// <summary>
        /// Surfaces within 0.45 of the player's x at the boss's own height. If that lands outside
        /// the bounds, it uses 0.5 to 1 right of the left bound instead: with the player at 3.2, a
        /// delta of -0.3 and the left bound at 3.0, x 2.9 is replaced by a value from 3.5 to 4.0.
        /// </summary>
        protected void SelectJumpOutPoint()
        {
	        var delta = Random.Range(-0.45f, 0.45f);
	        Vector2 attackPoint = LevelManager.Instance.Players[0].transform.position;
	        attackPoint.x += delta;
	        attackPoint.y =  gameObject.transform.position.y;
	        if (attackPoint.x < LeftCollider.transform.position.x ||  attackPoint.x > RightCollider.transform.position.x)
	        {
		        attackPoint.x = LeftCollider.transform.position.x + Random.Range(0.5f, 1f);
	        }

	        gameObject.transform.position = attackPoint;
        }
        
        /// <summary>
        /// Moves under the player before the warning effect, sound and optional shake play for
        /// TimeWaitBeforeJumpOut. DoArmor then re-armors healthy blobs and opens a new damage
        /// round.
        /// </summary>
        protected void PrepareJumpOut()
        {
	        SelectJumpOutPoint();

	        BossState.ChangeState(BossStates.PrepareJumpOut);
            if(debug)	Debug.Log("State PrepareJumpOut");
            _timerWait = TimeWaitBeforeJumpOut;
            
            SoundManager.Instance.PlaySound(PrepareJumpOutSfxName, gameObject);
            
            UndergroundEffect.SetActive(true);
	        UndergroundEffect.GetComponent<ParticleSystem>().Play();
            
            if (ShakePresetBeforeJumpOut)
            {
	            ProCamera2DShake.Instance.Shake(ShakePresetBeforeJumpOut);
            }
            
            DoArmor();
        }
        
        protected void JumpOut()
        {
            BossState.ChangeState(BossStates.JumpOut);
            if(debug)	Debug.Log("State JumpOut");
            skeletonAnimation.gameObject.SetActive(true);
            UndergroundEffect.SetActive(false);
            spineAnimationState.ClearTrack(0);
	        spineAnimationState.SetAnimation(0, JumpOutAnimation, false);
			// If DoUnarmor is not called before this runs out, Update skips the vulnerable phase
			// and goes straight to StandAttack.
			_timerWait = TimeWaitAfterJumpOut;
			
			SoundManager.Instance.PlaySound(JumpOutSfxName, gameObject);
            // Unarmor colliders stay on through the jump-out and are turned off by DoUnarmor or
            // StartStandAttack.
            EnableUnarmorColliders();
            
            // Faces the skeleton toward the player and fixes the walking direction for the next
            // crawl; a difference of exactly zero leaves FlipX unchanged.
            _moveDirection = (LevelManager.Instance.Players[0].transform.position).x - gameObject.transform.position.x;
            if(_moveDirection<0 && !skeleton.FlipX)
            {
	            skeleton.FlipX = true;
            }else if (_moveDirection > 0 && skeleton.FlipX)
            {
	            skeleton.FlipX = false;
            }
        }

        /// <summary>
        /// Acts only during JumpOut while fewer than four blobs are damaged. A second call in the
        /// same surfacing returns early, because the state has already changed.
        /// </summary>
        public void DoUnarmor()
        {
	        if (BossState.CurrentState != BossStates.JumpOut)
	        {
		        return;
	        }

	        if (_blobsDamagedCount >= _blobsCount)
	        {
		        return;
	        }
	        if(debug)	Debug.Log("DoUnarmor");
	        for (int i = 0; i < _blobsCount; i++)
	        {
		        if (Blobs[i].BlobState.CurrentState == Blob.BlobStates.Healthy)
		        {
		        // Track i+1 belongs to blob i, so blob animations play over the body animation on
		        // track 0.
		        skeletonAnimation.AnimationState.SetAnimation(i+1, Blobs[i].BlobUnarmorAnimation, false); 
		        _isArmored = false;
		        _isUnarmoredTime = Time.time;
		        
		        _damageEffectParticle = Helpers.PlayParticle(UnarmEffect, 
			        Blobs[i].HitCollider.gameObject, true, false);
		        }
	        }
	        
	        spineAnimationState.SetAnimation(0, StandHitAnimation, false);
	        
	        SoundManager.Instance.PlaySound(StandHitSfxName, gameObject);
	        
	        BossState.ChangeState(BossStates.WaitAfterUnarmor);
	        if(debug)	Debug.Log("State WaitAfterUnarmor");

	        // This large value keeps Update from leaving WaitAfterUnarmor. At the end of
	        // StandHitAnimation, StandHitEnd replaces it with TimeWaitAfterUnarmor.
	        _timerWait = 999f;
	        
	        // Invoke finds the method by name, so renaming DisableUnarmorColliders would stop this
	        // delayed call without a compile error.
	        Invoke("DisableUnarmorColliders", 0.01f);
	        // While stunned, hit colliders are off and physics colliders are on; StandHitEnd swaps
	        // them back.
	        DisableHitColliders();
	        
	        EnablePhysicsColliders();
        }

        /// <summary>
        /// Makes the blobs hittable: hit colliders on, physics colliders off, and stomp colliders
        /// on for healthy blobs only. It then starts the countdown that leads Update to
        /// AfterUnarmor.
        /// </summary>
        protected void StandHitEnd()
        {
	        EnableHitColliders();
	        
	        DisablePhysicsColliders();
	        EnableStompColliders();
	        _timerWait = TimeWaitAfterUnarmor;
        }

        protected void AfterUnarmor()
        {
	        EnableHitColliders();
	        
	        StartStandAttack();
        }
        
        /// <summary>
        /// Reached from JumpOut's timeout or from AfterUnarmor; it ends when StandAttackAnimation
        /// raises AttackEnd.
        /// </summary>
        protected void StartStandAttack()
        {
	        BossState.ChangeState(BossStates.StandAttack);
	        
            if(debug)	Debug.Log("State StandAttack");
            
			skeletonAnimation.AnimationState.SetAnimation(0, StandAttackAnimation, false);
			
			SoundManager.Instance.PlaySound(StandAttackSfxName, gameObject);
			
			DisableUnarmorColliders();
        }
        
        /// <summary>
        /// Returns to crawling with a looping animation; the next Update moves the boss again.
        /// </summary>
        protected void AttackEnded()
        {
            BossState.ChangeState(BossStates.Walk);
            if(debug)	Debug.Log("State Walk");
			skeletonAnimation.AnimationState.SetAnimation(0, CrawlAnimation, true);
        }
        #endregion
        #region Blobs logic

        /// <summary>
        /// id indexes Blobs and must be 0 to 3. A hit counts only once per round, only while
        /// unarmored, and only on a healthy blob.
        /// </summary>
        public void BlobDamage(int id)
        {
	        if(debug)	Debug.Log("Blob Damage "+id+" "+(!_gotDamageInCurrentRound 
		        && !_isArmored && Time.time >= _isUnarmoredTime+_isUnarmoredTimeDelay 
		        && Blobs[id].BlobState.CurrentState != Blob.BlobStates.Damaged));
	        if (_gotDamageInCurrentRound)
	        {
		        return;
	        }

	        // With an unarmor at time 5.00, a hit at 5.05 is ignored and one at 5.10 is accepted.
	        if (_isArmored || Time.time < _isUnarmoredTime+_isUnarmoredTimeDelay)
	        {
		        return;
	        }

	        if (Blobs[id].BlobState.CurrentState == Blob.BlobStates.Damaged)
	        {
		        return;
	        }

	        // An empty damage animation name skips the animation but not the damage.
	        if (Blobs[id].BlobDamageAnimation != "")
	        {
		        skeletonAnimation.AnimationState.SetAnimation(id+1, Blobs[id].BlobDamageAnimation, false);
	        }

	        _gotDamageInCurrentRound = true;
	        Blobs[id].BlobState.ChangeState(Blob.BlobStates.Damaged);
	        // Each accepted hit costs the boss one health point through BGHealth.
	        _bgHealth.Damage(1, null, DamageTypes.Default, false);
	        _blobsDamagedCount++;
			
	        Helpers.PlayParticle(DamageEffect, 
                Blobs[id].HitCollider.gameObject, true, false);
            if(debug)	Debug.Log("Blob Damage "+id);
            // The damaged blob's hit collider stays in use, but its GiveDamage becomes 0.
            Blobs[id].HitCollider.GetComponent<BGCollision>().HitParametersOnHit.GiveDamage = 0;
			// A hit ends the round early: after TimeWaitAfterDamage, Update buries the boss again
			// without a stand attack.
			BossState.ChangeState(BossStates.WaitAfterDamage);
			if(debug)	Debug.Log("State WaitAfterDamage");
	        _timerWait = TimeWaitAfterDamage;
        }

        /// <summary>
        /// Called from PrepareJumpOut before each surfacing. It turns stomp colliders off,
        /// re-armors healthy blobs only, and clears the one-hit-per-round flag.
        /// </summary>
        public void DoArmor()
        {
	        DisableStompColliders();
	        for (int i = 0; i < _blobsCount; i++)
	        {
		        if (Blobs[i].BlobState.CurrentState == Blob.BlobStates.Healthy)
		        {
			        skeletonAnimation.AnimationState.SetAnimation(i+1, Blobs[i].BlobArmorAnimation, false);
			        _isArmored = true;
		        }
	        }

	        _gotDamageInCurrentRound = false;
        }

        /// <summary>
        /// Damaged blobs keep their stomp colliders off.
        /// </summary>
        protected void EnableStompColliders()
        {
	        for (int i = 0; i < _blobsCount; i++)
	        {
		        if (Blobs[i].StompCollider &&  Blobs[i].BlobState.CurrentState == Blob.BlobStates.Healthy )
		        {
			        Blobs[i].StompCollider.enabled = true;
		        }
	        }
        }
		/// <summary>
		/// This and the other collider loops skip blobs whose collider is not assigned, using
		/// Unity's object truth test.
		/// </summary>
		protected void DisableStompColliders()
		{
			for (int i = 0; i < _blobsCount; i++)
			{
				if (Blobs[i].StompCollider)
				{
					Blobs[i].StompCollider.enabled = false;
				}
			}
		}
		
		protected void EnableUnarmorColliders()
		{
			for (int i = 0; i < _blobsCount; i++)
			{
				if (Blobs[i].UnarmorCollider)
				{
					Blobs[i].UnarmorCollider.enabled = true;
				}
			}
		}
		
		protected void DisableUnarmorColliders()
		{
			for (int i = 0; i < _blobsCount; i++)
			{
				if (Blobs[i].UnarmorCollider)
				{
					Blobs[i].UnarmorCollider.enabled = false;
				}
			}
		}
		protected void EnableHitColliders()
		{
			for (int i = 0; i < _blobsCount; i++)
			{
				if (Blobs[i].HitCollider)
				{
					Blobs[i].HitCollider.enabled = true;
				}
			}
		}
		protected void DisableHitColliders()
		{
			for (int i = 0; i < _blobsCount; i++)
			{
				if (Blobs[i].HitCollider)
				{
					Blobs[i].HitCollider.enabled = false;
				}
			}
		}		
		protected void EnablePhysicsColliders()
		{
			for (int i = 0; i < _blobsCount; i++)
			{
				if (Blobs[i].PhysicsCollider)
				{
					Blobs[i].PhysicsCollider.enabled = true;
				}
			}
		}
		protected void DisablePhysicsColliders()
		{
			for (int i = 0; i < _blobsCount; i++)
			{
				if (Blobs[i].PhysicsCollider)
				{
					Blobs[i].PhysicsCollider.enabled = false;
				}
			}
		}
		#endregion
		
		#region Sound

		protected void PlayCrawlSound()
		{
		}
		
        protected void StopCrawlSound()
        {
        }
        private void OnDisable()
        {
	        StopCrawlSound();
        }
        #endregion
    }
}
