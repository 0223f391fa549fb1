/*
 * Controls a flying shadow enemy that appears along one of two spline paths and fades in.
 * SetBanish and SetDefense rewind and activate a path, then schedule FadeInShadow. The other
 * methods set the animator trigger, hitbox and one-shot sounds for idle, attack and death. Reset
 * stops all sounds on the object, rewinds the banish path, returns the object to its parent's
 * origin, disables the hitbox and makes the sprite fully transparent. Reset runs from Start and
 * from OnDisable, which both need _wasStarted.
 */
using UnityEngine;
using MoreMountains.Tools;
using Pixelplacement;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A pre-made AI action to control Shadow Infected Chaser
    /// </summary>
    public class AIShadowInfectedChaser : MonoBehaviour
    {
        /// <summary>
        /// On each re-enable after Start this state name is passed to the brain; an empty string
        /// leaves the brain's state unchanged.
        /// </summary>
        public string InitialState = "";

        public Spline BanishSplinePath;
        public Spline DefenseSplinePath;

        /// <summary>
        /// When true, SetAttack keeps the hitbox off and DisableOnReachedTarget deactivates the
        /// parent.
        /// </summary>
        [ReadOnly]
        public bool IsCutSceneBanishShadow;

        [Header("Sounds")]
        public string AttackSfxName;
        public string IdleSfxName;
        public string FollowSfxName;
        public string FollowStopSfxName;
        public string DeathSfxName;

        protected Animator _animator;
        protected CharacterFly _fly;
        protected AIBrain _brain;
        protected bool _wasStarted;
        protected Collider2D _hitboxCollider;
        protected SpriteRenderer _spriteRenderer;

        protected void Awake()
        {
            _animator = GetComponent<Animator>();
            _fly = GetComponent<CharacterFly>();
            _brain = GetComponent<AIBrain>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _hitboxCollider = GetComponent<Collider2D>();
        }

        protected void Start()
        {
            _wasStarted = true;
            Reset();
        }

        public void SetBanish()
        {
            // The follower is rewound to the start before the path is activated, and the fade is
            // scheduled with Invoke 0.01 s later instead of starting here.
            BanishSplinePath.ResetFollower(0, false, false);
            BanishSplinePath.SetActive(true);
            Invoke("FadeInShadow", 0.01f);
        }

        public void SetDefense()
        {
            
            DefenseSplinePath.ResetFollower(0, false, false);
            DefenseSplinePath.SetActive(true);
            Invoke("FadeInShadow", 0.01f);
            
        }

        private void FadeInShadow()
        {
            // Reset leaves alpha at 0, so this fades the sprite from invisible to opaque white
            // over 0.5 s.
            StartCoroutine(MMFade.FadeSprite(_spriteRenderer, 0.5f, new Color(1f, 1f, 1f, 1f), false));
        }

        public void SetIdle()
        {
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");

            if (IdleSfxName != "" && SoundManager.Instance != null)
            {
                // Idle plays two one-shot sounds: the idle sound and the follow-stop sound, each
                // skipped when its name is empty.
                SoundManager.Instance.PlaySound(IdleSfxName, gameObject);
            }

            if (FollowStopSfxName != "" && SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(FollowStopSfxName, gameObject);
            }
        }
        
        public void SetAttack()
        {
            if (!IsCutSceneBanishShadow)
            {
                // The hitbox is enabled only here and Reset disables it, so a cut-scene shadow
                // never becomes hittable.
                _hitboxCollider.enabled = true;
            }
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Attack");

            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(AttackSfxName, gameObject);
            }

            if (FollowSfxName != "" && SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(FollowSfxName, gameObject);
            }
        }

        public void OnDeath()
        {
            // Every link of the chain is checked before use, so Players[0] is read only when the
            // list has at least one entry; the sound plays on the player's object.
            if (DeathSfxName != "" && SoundManager.Instance != null && LevelManager.Instance != null && LevelManager.Instance.Players != null && LevelManager.Instance.Players.Count > 0)
            {
                SoundManager.Instance.PlaySound(DeathSfxName, LevelManager.Instance.Players[0].gameObject);
            }
        }

        public void DisableOnReachedTarget()
        {
            if (IsCutSceneBanishShadow)
            {
                // Deactivating the parent also makes this object inactive, which runs OnDisable
                // and so Reset.
                transform.parent.gameObject.SetActive(false);
            }
        }

        public void Reset()
        {
            if (_wasStarted)
            {
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.StopAllSoundsOnGameObject(gameObject);
                }
                
                BanishSplinePath.ResetFollower(0, true, true);
                // Returns the shadow to its parent's origin, the same start point each time.
                gameObject.transform.localPosition = Vector3.zero;

                _hitboxCollider.enabled = false;
                // Color is a struct, so it is copied, its alpha changed, and assigned back.
                var temp = _spriteRenderer.color;
                temp.a = 0;
                _spriteRenderer.color = temp;
            }
        }

        protected void OnEnable()
        {
            if (_wasStarted && InitialState != "")
            {
                // OnEnable does not call Reset, because the OnDisable before it already did.
                _brain.TransitionToState(InitialState);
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
