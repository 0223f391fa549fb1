/*
 * Runs a beetle enemy that switches between walking and a hidden defensive form and fires spike
 * projectiles. State methods set an animator trigger and sounds. SetHideCollider and
 * SetNormalCollider switch the body collider offset and the spike collider offset between the two
 * forms. Almost every entry point returns early while the brain reports
 * IsWaitingAfterEverlightCollision. SetAfterEverlightCollision forces the hidden form and restarts
 * the brain's state timer. Components are cached in Start, and Reset (which calls SetWait) runs
 * from Start and from OnDisable once _wasStarted is set.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A pre-made AI action to handle shrapnel beetle ball.
    /// </summary>
    public class AIShrapnelBeetle : MonoBehaviour
    {
        public GameObject SpikesCollider;
        public GameObject SpikesProjectiles;
        /// <summary>
        /// Indexed by the child index of SpikesProjectiles: child i gets SpikesPositions[i] and
        /// SpikesAngle[i].
        /// </summary>
        public Vector3[] SpikesPositions;
        public float[] SpikesAngle;

        [Header("Sounds")]
        public string WalkSfxName;
        public string WalkStopSfxName;
        public string HideSfxName;
        public string UnhideSfxName;
        public string FollowSfxName;
        public string SpitSfxName;

        protected Animator _animator;
        protected AIBrain _brain;
        protected BGCharacterHorizontalMovement _horMovement;
        protected bool _wasStarted;
        protected BGCorgiController _controller;
        protected BGCharacter _character;
        protected BoxCollider2D _collider;
        protected Vector2 _colliderOriginalSize;
        protected Vector2 _colliderSpikesOriginalOffset;
        [ReadOnly]
        public Vector2 _spikesColliderOffset;
        protected bool _isHidden;
        /// <summary>
        /// The body collider's x offset at Start. Both collider layouts mirror it by facing: with
        /// 0.1 it is 0.1 facing right and -0.1 facing left.
        /// </summary>
        protected float _xOffset;

        /// <summary>
        /// Components are cached here, not in Awake, so nothing that uses them may run before
        /// Start; _wasStarted guards OnEnable and OnDisable.
        /// </summary>
        protected void Start()
        {
            _brain = GetComponent<AIBrain>();
            _horMovement = GetComponent<BGCharacterHorizontalMovement>();
            _animator = GetComponent<Animator>();
            _controller = GetComponent<BGCorgiController>();
            _collider = GetComponent<BoxCollider2D>();
            _character = GetComponent<BGCharacter>();

            _colliderOriginalSize = _collider.size;
            _colliderSpikesOriginalOffset = SpikesCollider.GetComponent<BoxCollider2D>().offset;
            _xOffset = _collider.offset.x;


            _wasStarted = true;
            Reset();
        }

        public void SetPatrol()
        {
            // While the brain is waiting after an Everlight collision, the call returns without
            // changing the animation, colliders or sounds.
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");

            // The walk-stop and walk sounds are played as one-shots, one after the other.
            if (WalkStopSfxName != "" && SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(WalkStopSfxName, gameObject);
            }

            if (WalkSfxName != "" && SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(WalkSfxName, gameObject);
            }
        }

        public void SetHide()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Defense");
          
            SetHideCollider();
          
            _horMovement.SetPlayerStand(false);
            _horMovement.ResetHorizontalSpeed();

            if (WalkStopSfxName != "" && SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(WalkStopSfxName, gameObject);
            }

            if (HideSfxName != "" && SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(HideSfxName, gameObject);
            }
        }

        public void SetUnhide()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }

            SetNormalCollider();

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("DefenseEnd");

            _horMovement.SetPlayerStand(false);
            _horMovement.ResetHorizontalSpeed();

            _isHidden = false;

            if (UnhideSfxName != "" && SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(UnhideSfxName, gameObject);
            }
        }

        public void SetWait()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }

            _horMovement.SetHorizontalMove(0f);
            _horMovement.ResetHorizontalSpeed();
            
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Idle");

            // Waiting counts as hidden and uses the hidden collider layout.
            _isHidden = true;
            SetHideCollider();

            if (WalkStopSfxName != "" && SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(WalkStopSfxName, gameObject);
            }
        }

        private void SetHideCollider()
        {
            var oldColliderOffset = _collider.offset;

            Vector3 offsetTemp = oldColliderOffset;
            offsetTemp.x = _character.IsFacingRight ? _xOffset : (_xOffset * -1);
            _collider.offset = offsetTemp;

            // The controller's rays are rebuilt so they match the moved collider.
            _controller.RecalculateRays();

            SpikesCollider.GetComponent<BoxCollider2D>().offset = _spikesColliderOffset;
        }

        private void SetNormalCollider()
        {
            // Only the normal layout sets the size, back to the size read in Start; the hidden
            // layout changes offsets only.
            _controller.ResizeCollider(_colliderOriginalSize);

            var oldColliderOffset = _collider.offset;
            Vector3 offsetTemp = oldColliderOffset;
            offsetTemp.x = _character.IsFacingRight ? _xOffset : (_xOffset * -1);
            _collider.offset = offsetTemp;

            _controller.RecalculateRays();

            SpikesCollider.GetComponent<BoxCollider2D>().offset = _colliderSpikesOriginalOffset;
        }
        
        private void OnHideEnd()
        {
            // The hidden state and collider are applied before the Everlight check, so they match
            // even when the Unhide transition is skipped.
            _isHidden = true;
            SetHideCollider();

            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }

            _brain.TransitionToState("Unhide");
        }

        private void SpitProjectiles()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }

            // Each child spike is repositioned, activated, made Dynamic and aimed; the sign of the
            // direction follows the beetle's facing.
            for (int i = 0; i < SpikesProjectiles.transform.childCount; i++)
            {
                var tempSpike = SpikesProjectiles.transform.GetChild(i).gameObject;
                tempSpike.transform.localPosition = SpikesPositions[i];

                tempSpike.SetActive(true);
                tempSpike.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                var ballistic = tempSpike.GetComponent<ProjectileBallistic>();
                ballistic.DirectionAngle = SpikesAngle[i];
                ballistic.SetDirection(transform.right * (_character.IsFacingRight ? 1f : -1f), transform.rotation, _character.IsFacingRight);

                // The z rotation is -(180 - angle), so an angle of 45 gives -135 degrees.
                tempSpike.transform.localRotation = Quaternion.Euler(0f, 0f, -(180f - SpikesAngle[i]));
            }

            SoundManager.Instance.PlaySound(SpitSfxName, gameObject);
        }

        private void OnUnhideEnd()
        {
            _isHidden = false;
            // The normal layout is applied before the Everlight check, so the beetle leaves the
            // hidden form even when the Wait transition is skipped.
            SetNormalCollider();

            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }

            _brain.TransitionToState("Wait");
        }
        
        public void SetColliderSize(int frameIndex)
        {
        }

        public void SetAfterEverlightCollision()
        {
            // The defense animation and hidden collider are applied only when not already hidden;
            // the movement reset and the brain timer restart always happen.
            if (!_isHidden)
            {
                Helpers.ResetParameters(_animator);
                _animator.SetTrigger("Defense");
                SetHideCollider();
                _isHidden = true;
            }
         
            _horMovement.SetPlayerStand(false);
            _horMovement.ResetHorizontalSpeed();

            _brain.TimeInThisState = 0f;
        }

        public void OnFreezeStart()
        {
            if (WalkStopSfxName != "" && SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(WalkStopSfxName, gameObject);
            }
        }

        public void OnFreezeEnd()
        {
            // The walk sound resumes after a freeze only when the brain's current state is named
            // Patrol.
            if (_brain && _brain.CurrentState.StateName == "Patrol" && WalkSfxName != "" && SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(WalkSfxName, gameObject);
            }
        }

        public void Reset()
        {
            if (_wasStarted)
            {
                // SetWait runs first and then all sounds on the object are stopped, including the
                // walk-stop sound SetWait may just have played.
                SetWait();

                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.StopAllSoundsOnGameObject(gameObject);
                }
            }
        }

        protected void OnEnable()
        {
            if (_wasStarted)
            {
                // Re-enabling returns the beetle to the waiting, hidden layout.
                SetWait();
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
