/*
 * Runs a frog that hops back and forth along a row of jump points, driven by AIBrain states.
 * SetJump fires the Jump animation and turns the character to match IsJumpingRight.
 * SetPositionOffset, called with a frame index, nudges the transform sideways and lifts the
 * collider and child objects. PerformJumpEnd advances CurrentJumpPointIndex; past either end of
 * 0..Jumps-1 it reverses direction, then sends the brain to Wait. Awake caches components and
 * records the start position used for gizmos.
 */
namespace MoreMountains.CorgiEngine
{
	using UnityEngine;
    using MoreMountains.Tools;

    public class AIDesertFrog : MonoBehaviour
    {
		/// <summary>
		/// Number of jump points in the row; PerformJumpEnd keeps CurrentJumpPointIndex within
		/// 0..Jumps-1 and OnDrawGizmos draws one arc per jump.
		/// </summary>
		[Range(1,10)] public int Jumps = 2;

        [Header("References")]
        public GameObject ChildrenObjects;
        public GameObject AttackCollider;
        /// <summary>
        /// Indexed by the frame index given to SetPositionOffset. Each entry is added to local x,
        /// negated when facing left, so the offsets add up over a jump.
        /// </summary>
        public float[] HorizontalPositionOffset;
        /// <summary>
        /// Also indexed by frame, but entries replace the collider's y offset and the children's
        /// local y. ResetVerticalOffset restores the last entry as the resting height.
        /// </summary>
        public float[] VerticalColliderOffset;
        [ReadOnly] public int CurrentJumpPointIndex;
        [ReadOnly] public bool IsJumpingRight = true;

        [Space(10)]
        [Header("Particles")]
        public GameObject ExplodePFX;

        [Header("Sounds")]
        public string IdleSfxName;
        public string JumpSfxName;
        public string AttackSfxName;

        /// <summary>
        /// Sample points of one arc, relative to each jump's start, drawn as gizmos; the last x
        /// matches _jumpLength so consecutive arcs meet.
        /// </summary>
        protected Vector2[] gizmoJumpPoints = new Vector2[] { new Vector2(0, 0f), new Vector2(0.38f, 0.4f), new Vector2(0.9f, 0.3f), new Vector2(1.09f, 0.0f) };
        /// <summary>
        /// Horizontal spacing between the arcs drawn in OnDrawGizmos.
        /// </summary>
        public float _jumpLength = 1.09f;

        protected Animator _animator;
        protected bool _wasStarted = false;
        protected AIBrain _brain;
        protected BGCharacterHorizontalMovement _horMovement;
        protected BGCharacter _character;
        protected AIActionPatrolWithinBounds _aiActionPatrol;
        protected BoxCollider2D _collider;
        /// <summary>
        /// Captured in Awake so play-mode gizmos stay at the starting row while the frog moves.
        /// </summary>
        protected Vector3 _origPosition;
        protected SpriteRenderer _spriteRenderer;

        

        /// <summary>
        /// On awake on instantiate, we grab our components
        /// </summary>
        protected virtual void Awake()
        {
            _animator = GetComponent<Animator>();
            _collider = GetComponent<BoxCollider2D>();
            _brain = GetComponent<AIBrain>();
            _character = GetComponent<BGCharacter>();
            _horMovement = GetComponent<BGCharacterHorizontalMovement>();
            _aiActionPatrol = GetComponent<AIActionPatrolWithinBounds>();
            _origPosition = transform.position;
            _spriteRenderer = GetComponent<SpriteRenderer>();
            CurrentJumpPointIndex = 0;
            IsJumpingRight = true;
        }

        /// <summary>
        /// On Start, we set our initial state
        /// </summary>
        protected void Start()
        {
            _wasStarted = true;
            SetIdle();
        }

        public void SetIdle()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            InactivateAttackCollider();
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Idle");
            if (IdleSfxName != "")
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, this.gameObject);
            }
        }
		
		/// <summary>
		/// Example: frameIndex 2 with HorizontalPositionOffset[2] = 0.1 while facing left moves the
		/// frog 0.1 left, and the collider and children y become VerticalColliderOffset[2]. Both
		/// arrays need at least frameIndex + 1 entries.
		/// </summary>
		public void SetPositionOffset(int frameIndex)
		{
            Vector3 newLocalPos = this.transform.localPosition;
            float newOffset = HorizontalPositionOffset[frameIndex];
            if( !_character.IsFacingRight)
            {
                newOffset = -1 * newOffset;
            }
            newLocalPos.x = newLocalPos.x + newOffset;
            this.transform.localPosition = newLocalPos;

            // The collider offset is a Vector2; going through Vector3 keeps x and replaces only y.
            Vector3 newLocalPosCol = (Vector3)_collider.offset;
            newLocalPosCol.y = VerticalColliderOffset[frameIndex];
            _collider.offset = newLocalPosCol;

            Vector3 newLocalPosChild = ChildrenObjects.transform.localPosition;
            newLocalPosChild.y = VerticalColliderOffset[frameIndex];
            ChildrenObjects.transform.localPosition = newLocalPosChild;

        }

        /// <summary>
        /// Puts the collider and children back at the final frame's vertical offset.
        /// </summary>
        protected void ResetVerticalOffset()
        {
			Vector3 newLocalPosCol = (Vector3)_collider.offset;
			newLocalPosCol.y = VerticalColliderOffset[VerticalColliderOffset.Length-1];
            _collider.offset = newLocalPosCol;

            Vector3 newLocalPosChild = ChildrenObjects.transform.localPosition;
            newLocalPosChild.y = VerticalColliderOffset[VerticalColliderOffset.Length-1];
            ChildrenObjects.transform.localPosition = newLocalPosChild;
        }

        public void SetJump()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            InactivateAttackCollider();
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Jump");
            _horMovement.SetPlayerStand(false);
            if (JumpSfxName != "")
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(JumpSfxName, this.gameObject);
            }
			
			// Turns the character when its facing disagrees with the row direction, because the
			// sign of SetPositionOffset's step follows the facing.
			if(IsJumpingRight && !_character.IsFacingRight || !IsJumpingRight&& _character.IsFacingRight)
			{
				_character.Flip();
			}
        }

        /// <summary>
        /// Example with Jumps 2: facing right from index 1 gives 2, which is &gt;= 2, so the frog
        /// flips, the index becomes 1 and IsJumpingRight turns false. Facing left from 0 gives -1,
        /// which becomes 0 with another flip.
        /// </summary>
        public void PerformJumpEnd()
        {
			if (_character.IsFacingRight)
			{
				CurrentJumpPointIndex++;
			}
			else
			{
				CurrentJumpPointIndex--;
			}

			if ( CurrentJumpPointIndex >=  Jumps || CurrentJumpPointIndex < 0)
			{
				_character.Flip();
				CurrentJumpPointIndex = CurrentJumpPointIndex < 0 ? 0 : Jumps-1;
				IsJumpingRight = !IsJumpingRight;
			}
			
			// Control always returns to the brain's Wait state, whether or not the row end was
			// reached.
			_brain.TransitionToState("Wait");
        }

        /// <summary>
        /// Leaves the attack collider as it is; ActivateAttackCollider turns it on separately.
        /// </summary>
        public virtual void SetAttack()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Attack");
            PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, this.gameObject);
        }

        protected void PlayExplodeEffect()
        {
            if (ExplodePFX)
            {
                ExplodePFX.SetActive(true);
            }
        }

        protected void ActivateAttackCollider()
        {
            if (AttackCollider)
            {
                AttackCollider.SetActive(true);
            }
        }

        protected void InactivateAttackCollider()
        {
            if (AttackCollider)
            {
                AttackCollider.SetActive(false);
            }
        }

        /// <summary>
        /// Uses the same Idle trigger as SetIdle but also moves the brain into Wait.
        /// </summary>
        public void SetWait()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            InactivateAttackCollider();
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Idle");
            _brain.TransitionToState("Wait");
            if (IdleSfxName != "")
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, this.gameObject);
            }
        }

        /// <summary>
        /// Restarts the jump sequence at index 0 heading right, after returning to idle.
        /// </summary>
        protected void Reset()
        {
            if (_wasStarted)
            {
                SetIdle();
                CurrentJumpPointIndex = 0;
                IsJumpingRight = true;
                InactivateAttackCollider();
            }
        }

        /// <summary>
        /// Has no waiting check; zeroing TimeInThisState restarts the brain's timer for its current
        /// state.
        /// </summary>
        public void SetAfterEverlightCollision()
		{
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Idle");
            _brain.TimeInThisState = 0;
            InactivateAttackCollider();
        }

        /// <summary>
        /// In edit mode the arcs start at the current position, in play mode at _origPosition.
        /// Example: with Jumps 2 the arcs start at x and x + 1.09.
        /// </summary>
        protected void OnDrawGizmos()
        {
            for (int x = 0; x < Jumps; x++)
			{
                Vector3 basePosition = _origPosition;
                if (Application.isEditor && !Application.isPlaying)
                {
                    basePosition = transform.position;
				}
				basePosition.x += (x * _jumpLength);
				foreach( Vector2 point in gizmoJumpPoints)
				{
                    MMDebug.DrawPoint(basePosition + (Vector3) point, Colors.YellowGreen, 0.05f);
				}
			}
        }

        /// <summary>
        /// OnEnable, we go back to idle.
        /// </summary>
        protected void OnEnable()
        {
            // Skipped on the first enable, which comes before Start has cached and set things up.
            if (_wasStarted)
            {
                SetIdle();
            }
        }

        /// <summary>
        /// OnDisable, we reset and go back to the wait state.
        /// </summary>
        protected void OnDisable()
        {
            if (_wasStarted)
            {
                // Reset runs before the brain is sent to Wait, so the row index and direction are
                // already back to their start values.
                Reset();
                _brain.TransitionToState("Wait");
            }
        }
    }
}
