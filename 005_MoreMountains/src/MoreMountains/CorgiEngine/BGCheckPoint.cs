/*
 * A checkpoint that ignores trigger contact and is switched on only through an explicit
 * ActivateCheckpoint call. Activation marks it reached, shows or hides its Activated visual,
 * clears the previous current checkpoint through InactivateCheckpoint, and registers itself with
 * LevelManager and GameManager. On respawn, SpawnPlayer lifts the player onto the top of the
 * checkpoint collider and resets the fall altitude. It then picks the past or future music state
 * and tension from BGLevelManager.IsFuture. In the editor, OnValidate keeps the children and
 * collider in step with IsVisible.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// An object used to checkpoint in the level. When the player hits it, it becomes its currently active checkpoint, and will respawn there after a brief time, if it dies.
    /// Usually you should never apply a checkpoint to purpose directly in the inspector, but do it instead via script or visual toolbox
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    [AddComponentMenu("Corgi Engine/Spawn/BG Checkpoint")]
    public class BGCheckPoint : CheckPoint
    {
        /// whether this checkpoint is visible or not
        public bool IsVisible = true;
        /// <summary>
        /// Left empty, no ambient sound is played when the player spawns here.
        /// </summary>
        public string AmbientSfxName = "";
        /// <summary>
        /// Time portal checkpoints skip every change to Activated and to child visibility, and a
        /// forced activation does not refill their health.
        /// </summary>
        public bool IsTimePortalCheckpoint = false;
        /// <summary>
        /// Read without a null check in ActivateCheckpoint, InactivateCheckpoint and
        /// SetVisibleInEditor whenever IsTimePortalCheckpoint is false.
        /// </summary>
        public GameObject Activated;
		public UnityEngine.Experimental.Rendering.Universal.Light2D Light;
		public GameObject ActiveEffect;
        public int FungusGameStep = 0;

        /// <summary>
        /// Rewritten at the end of every ActivateCheckpoint call, even one that finds the
        /// checkpoint already reached.
        /// </summary>
        [ReadOnly] public bool IsActivatedInFuture = false;

        public Vector2 SpawnOffset = Vector2.zero;
        /// <summary>
        /// Seconds, used both for the sprite fade of Activated and for the light fade-in.
        /// </summary>
        public float FadeInTime = 1.5f;

        [Space(10)]
        [Header("Music")]
        public MusicStateStates PastMusicState = MusicStateStates.Calm;
        public MusicStateStates FutureMusicState = MusicStateStates.Calm;
        public MusicStateTensionStates PastTension = MusicStateTensionStates.Normal;
        public MusicStateTensionStates FutureTension = MusicStateTensionStates.Normal;

        [Space(10)]
        [Header("Abilities")]
        public bool EnableCrystalCollector = false;
        public bool EnableDoubleJump = false;      
        public bool EnableDash = false;
        public bool EnableMegaStomp = false;
        public bool EnableBomb = false;
        public bool EnableTimeFreeze = false;
        public bool EnableEnergyLight = false;

        /// <summary>
        /// Optional; it is looked up once in Awake and disabled only when an invisible checkpoint
        /// is activated.
        /// </summary>
        protected InteractableItem _interactableItem;

        /// <summary>
        /// On awake, we initialize our various components
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _interactableItem = GetComponent<InteractableItem>();
        }

        /// <summary>
        /// Unity calls this in the editor when inspector values change, so toggling IsVisible
        /// immediately shows or hides the children and the collider.
        /// </summary>
        protected void OnValidate()
        {          
            SetVisibleInEditor();
        }

        /// <summary>
        /// On Spawn, we place the player on the checkpoint and set the music and ambience
        /// </summary>
        /// <param name="player"></param>
        public override void SpawnPlayer(Character player)
        {
            base.SpawnPlayer(player);
            // This runs after the base placement, so the lift is added to wherever the base class
            // put the player.
            AdjustSpawnPlayerPosition(player);

            BGCorgiController bgCorgiController = player.gameObject.GetComponentNoAlloc<BGCorgiController>();
            if (bgCorgiController != null) {
                // This runs after the teleport, so the fall is measured from the new standing
                // height.
                bgCorgiController.ResetFallAltitude(player.transform.position.y);
            }

            if (SoundManager.Instance != null)
            {
                if (Singleton<BGLevelManager>.Instance.IsFuture)
                {
                    SoundManager.Instance.SetMusicState(FutureMusicState);
                    SoundManager.Instance.SetMusicTension(FutureTension);
                }
                else
                {
                    SoundManager.Instance.SetMusicState(PastMusicState);
                    SoundManager.Instance.SetMusicTension(PastTension);
                }

                if (AmbientSfxName != "")
                {
                    SoundManager.Instance.PlaySound(AmbientSfxName, gameObject);
                }
            }
        }

        /// <summary>
        /// Description: Fix spawn position
        /// </summary>
        public virtual void AdjustSpawnPlayerPosition(Character player)
        {
            BGCorgiController corgiController = player.gameObject.GetComponentNoAlloc<BGCorgiController>();
            BoxCollider2D targetBoxCollider = gameObject.GetComponent<BoxCollider2D>();
            Vector3 targetPos = player.transform.position;
            // The lift is the collider offset plus the collider half-height plus half the player's
            // collider, minus 0.01. For example, offset 0, extents 0.5 and a player height of 1
            // give 0 + 0.5 + 0.5 - 0.01 = 0.99.
            targetPos.y += targetBoxCollider.offset.y + targetBoxCollider.bounds.extents.y + corgiController.ColliderSize.y * 0.5f - 0.01f;
            corgiController.Teleport(targetPos);
        }

        /// <summary>
        /// Colliding with the checkpoint does nothing, it gets activated through ActivateCheckpoint
        /// </summary>
        /// <param name="collider">Collider.</param>
        protected override void OnTriggerEnter2D(Collider2D collider)
        {
           

        }

        /// <summary>
        /// Sends the stored new spawn point to the LevelManager
        /// </summary>
        public virtual void ActivateCheckpoint(bool force = false)
        {
            // Only the first activation does the visual and registration work, unless force is
            // set. The animation and health part below runs on every call.
            if (!_reached || force)
            {
                _reached = true;
                if (!IsTimePortalCheckpoint)
                {
                    Activated.SetActive(IsVisible);

                    if (!IsVisible)
                    {
                        for (int i = 0; i < gameObject.transform.childCount; i++)
                        {
                            gameObject.transform.GetChild(i).gameObject.SetActive(false);
                        }

                        if (_interactableItem)
                        {
                            _interactableItem.enabled = false;
                        }
                    }

                    // The fade runs even for an invisible checkpoint, whose Activated object was
                    // just deactivated.
                    StartCoroutine(Helpers.FadeMultipleSprites(Activated, FadeInTime,1,false));

                    if (IsVisible && Light)
                    {
                        Light.GetComponent<LightColorAnimation>().FadeIn(FadeInTime);
					}
                }

                if (ActiveEffect != null)
                {
                    Instantiate(ActiveEffect, transform.position, transform.rotation);                  

                }

                // Only one checkpoint stays reached. The previous one must carry a BGCheckPoint
                // component, because InactivateCheckpoint reads it.
                if (Singleton<LevelManager>.Instance.CurrentCheckPoint != null && Singleton<LevelManager>.Instance.CurrentCheckPoint != this)
                {
                    InactivateCheckpoint(Singleton<LevelManager>.Instance.CurrentCheckPoint.gameObject);
                }

                Singleton<LevelManager>.Instance.SetCurrentCheckpoint(this);

                PersistentSingleton<GameManager>.Instance.SetCheckpoint(this);
            }

            // A normal activation plays the player's checkpoint animation and refills health
            // through an event. A forced one refills BGHealth directly, except at portal
            // checkpoints. Both branches use Players[0].
            if (!force)
            {
				
				GameObject player =  Singleton<LevelManager>.Instance.Players[0].gameObject;
                Animator animator = player.gameObject.GetComponent<Animator>();

                Helpers.ResetParameters(animator);
                MMAnimator.UpdateAnimatorBool(animator, "ActivateCheckpoint", true, player.GetComponent<BGCharacter>()._animatorParameters);
                MMEventManager.TriggerEvent(new CorgiEngineGameEvent(GameMethods.RefillHealth));
			}
			else
            {
                GameObject player =  Singleton<LevelManager>.Instance.Players[0].gameObject;
                if ((player) && !IsTimePortalCheckpoint)
                {
                    player.GetComponent<BGHealth>().RefillHealth();
                }
            }

            IsActivatedInFuture = Singleton<BGLevelManager>.Instance.IsFuture;
        }

        public void DisplaySavingInfo()
        {
            Helpers.DisplaySavingInfo();
        }

        /// <summary>
        /// Acts on the passed object, not on this one. It hides that object's Activated visual and
        /// clears its _reached, so that checkpoint can be activated again later.
        /// </summary>
        public virtual void InactivateCheckpoint(GameObject checkpoint)
        {
            if (!checkpoint.GetComponent<BGCheckPoint>().IsTimePortalCheckpoint)
            {
                Helpers.FadeMultipleSprites(checkpoint.GetComponent<BGCheckPoint>().Activated, 0f,0f,true);
                checkpoint.GetComponent<BGCheckPoint>().Activated.SetActive(false);
            }

            checkpoint.GetComponent<BGCheckPoint>()._reached = false;
        }

        public virtual bool IsActivated()
        {
            return _reached;
        }

        /// <summary>
        /// Portal checkpoints are left untouched. Otherwise Activated always starts hidden, and the
        /// children and trigger follow IsVisible.
        /// </summary>
        private void SetVisibleInEditor()
        {
            if (!IsTimePortalCheckpoint)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).gameObject.SetActive(IsVisible);
                }

                GetComponent<BoxCollider2D>().enabled = IsVisible;
                Activated.SetActive(false);
            }       
        }
    }
}
