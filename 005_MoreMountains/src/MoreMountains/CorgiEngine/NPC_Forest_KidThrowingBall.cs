/*
 * Controls an NPC that idles, talks and shows or hides a ball. When IsOldHaro is set, it also
 * switches its dialog behaviour through GameFungusFunctions on the GameManager according to State.
 * State is saved and restored as an int through GetState and SetState. InitState applies the
 * stored value, and Start calls it after putting the animator in Idle. SetTalk hides the ball and,
 * while State is AutoDialogInactivated, may start the opening dialog with characters and input
 * frozen. Update pauses the animator during the time freeze.
 */
using Fungus;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class NPC_Forest_KidThrowingBall : MonoBehaviour, Saveable 
    {
        public bool IsOldHaro;
        public GameObject Ball;
        public BoxCollider2D BoxColliderSpecial;
        protected Animator _animator;
        protected SpriteRenderer _spriteRenderer;
        /// <summary>
        /// GetState saves these values as ints, so their order fixes the saved numbers:
        /// AutoDialogInactivated is 0 and AutoDialogActivated is 1.
        /// </summary>
        public enum States
        {
            AutoDialogInactivated,
            AutoDialogActivated
        }

        public States State;

        protected void Awake()
        {
            // Cached in Awake so that SetWaiting, called from Start, can use them.
            _animator = GetComponent<Animator>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }
        
        protected void Start()
        {
            SetWaiting();
            // Only IsOldHaro instances apply State at start; the others just idle.
            if (IsOldHaro)
            {
                InitState();
            }
            
        }
        

        //states
        public void InitState()
        {
            // Every state method here does nothing when IsOldHaro is false, and State then keeps
            // whatever value was saved.
            if (IsOldHaro)
            {
                if (State == States.AutoDialogActivated)
                {
                    SetStateActivated();
                }
                else if (State == States.AutoDialogInactivated)
                {
                    SetStateInactivated();
                }
            }
        }

        public void SetStateInactivated()
        {
            if (IsOldHaro)
            {
                // Inactivated means automatic dialog is on, while button activation and text
                // display are off; SetStateActivated reverses all three.
                PersistentSingleton<GameManager>.Instance.gameObject.GetComponent<GameFungusFunctions>()
                    .EnableAutoDialog(gameObject);
                PersistentSingleton<GameManager>.Instance.gameObject.GetComponent<GameFungusFunctions>()
                    .DisableButtonActivationAbility(gameObject);
                PersistentSingleton<GameManager>.Instance.gameObject.GetComponent<GameFungusFunctions>()
                    .DisableShowText(gameObject);
                State = States.AutoDialogInactivated;
            }
        }
        

        public void SetStateActivated()
        {

            
            if (IsOldHaro)
            {
                PersistentSingleton<GameManager>.Instance.gameObject.GetComponent<GameFungusFunctions>()
                    .DisableAutoDialog(gameObject);
                PersistentSingleton<GameManager>.Instance.gameObject.GetComponent<GameFungusFunctions>()
                    .EnableButtonActivationAbility(gameObject);
                PersistentSingleton<GameManager>.Instance.gameObject.GetComponent<GameFungusFunctions>()
                    .EnableShowText(gameObject);
                // The special collider is optional. When present, it is enabled and reshaped into
                // a thin 0.28 × 0.01 strip at offset (−0.26, −0.195).
                if (BoxColliderSpecial)
                {
                    BoxColliderSpecial.enabled = true;
                    BoxColliderSpecial.size = new Vector2(0.28f, 0.01f);
                    BoxColliderSpecial.offset = new Vector2(-0.26f, -0.195f);
                }
                State = States.AutoDialogActivated;
            }
        }

        /// <summary>
        /// Starts Haro's opening dialog in the future while his auto dialog is not yet activated,
        /// freezing the characters and the player input
        /// </summary>
        public void HaroDialogObjectiveControls()
        {
            // Requires both IsOldHaro and the level being in its future mode.
            if (IsOldHaro && Singleton<BGLevelManager>.Instance.IsFuture)
            {
                if (State == States.AutoDialogInactivated)
                {
                    // The dialog position is set, characters are frozen, and player input and
                    // input detection are turned off before the dialog starts.
                    gameObject.GetComponent<FungusInteractable>().SetDialogPosition();
                    Singleton<BGLevelManager>.Instance.FreezeAllCharacters();
                    PersistentSingleton<BGInputManager>.Instance.DisablePlayerInput();
                    Singleton<InputManager>.Instance.InputDetectionActive = false;
                    gameObject.GetComponent<FungusInteractable>().StartDialog();
                }
            }
        }

        /// <summary>
        /// Disables the animator while the time freeze is active and enables it otherwise
        /// </summary>
        public void Update()
        {
            // The null check lets the NPC run in scenes without a BGLevelManager. When there is no
            // freeze, the animator is re-enabled every frame.
            if (Singleton<BGLevelManager>.Instance != null && Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
            {
                if (_animator)
                {
                    _animator.enabled = false;
                }
                return;
            }
            if (_animator)
            {
                _animator.enabled = true;
            }
        }


        public void ThrowBall()
        {
            Ball.SetActive(true);
        }
        
        public void CatchBall()
        {
            Ball.SetActive(false);
        }


        public void SetWaiting()
        {
            Helpers.ResetParameters(_animator);
            _animator.SetBool("Idle", true);
            // Resetting flipX makes the idle pose always face the sprite's default direction.
            _spriteRenderer.flipX = false;
        }

        public void SetTalk()
        {
            Helpers.ResetParameters(_animator);
            _animator.SetBool("Talk", true);
            CatchBall();
            // Once State is AutoDialogActivated the dialog check is skipped, so talking again does
            // not refreeze the player.
            if (State == States.AutoDialogInactivated)
            {
                HaroDialogObjectiveControls();    
            }
        }
        
        //saving state
        
        public int GetState()
        {
            return (int)State;
        }

        public void SetState(int state)
        {
            // This only stores the value. InitState must run afterwards for the dialog settings to
            // change.
            State = (States)state;
        }
    }
}
