/*
 * Sizes a tiled platform from its tile count and shows or hides it on a timer through an On/Off
 * MMStateMachine. SetSizes stretches the graphic, box collider, light, one-way collider and
 * background sprite from Size. Update counts _timer down and, once it goes negative, calls TurnOn
 * or TurnOff; each triggers an animation, restarts the timer, plays a sound and fires a
 * UnityEvent. SetOffsetByAnimation shifts the platform per index, and SetTurnedOn and SetTurnedOff
 * jump straight to the end poses, indices 7 and 0. Reset, run from Start, OnEnable and OnDisable,
 * returns to DefaultState unless a manual change should be kept.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    public class PlatformChildrenHiding : MonoBehaviour
    {
        public enum PlatformStates { Off, On }
        /// <summary>
        /// When false, Update never counts down or switches the platform; manual TurnOn, TurnOff
        /// and Toggle still work.
        /// </summary>
        public bool IsActivated = true;

        public bool IsHorizontal = true;
        [Range(1, 20)] public int Size = 1;

        public float _leftOffset = 0;
        [Space(10)]
        [Header("Numbers :)")]
        public float _centerWidth = 0.32f;
        public float _tileWidth = 0.32f;
        public float _tileHeight = 0.32f;
        public float _rightOffset = 0.38f;
        /// <summary>
        /// Moves the box collider (the "real" one) up or right, depending on the `IsHorizontal` value
        /// </summary>
        public float _colliderLeftAddition = 0.26f;
        /// <summary>
        /// Extra collider length added to Size * _centerWidth; _colliderLeftAddition above shifts
        /// the offset instead.
        /// </summary>
        public float _colliderAddition = 0.26f;

        [Space(10)] [Header("Behaviour")]
        public PlatformStates DefaultState;
        public MMStateMachine<PlatformStates> PlatformState;
        public bool AutomaticTurnOn = true;
        public bool AutomaticTurnOff = true;
        /// <summary>
        /// Reset starts the timer at WaitForShow + DelayOnStart. For example, 1 + 0.5 gives 1.5
        /// seconds before the first automatic switch, whichever state is the default.
        /// </summary>
        public float DelayOnStart = 0.5f;
        /// <summary>
        /// Seconds spent Off after TurnOff before Update turns the platform on again; WaitForHide
        /// is the matching time spent On.
        /// </summary>
        public float WaitForShow = 1f;
        public float WaitForHide = 1f;

        [Space(10)]
        [Header("Behaviour")]
        public UnityEvent EventOnOn;
        public UnityEvent EventOnOff;

        [Space(10)]
        [Header("References")] 
        public GameObject PlatformGfx;
        public SpriteRenderer BackgroundSprite;
        public GameObject OneWayCollider;
        public GameObject Light;
        /// <summary>
        /// Both arrays are indexed by SetOffsetByAnimation and need at least 8 entries, since
        /// SetTurnedOn uses index 7.
        /// </summary>
        public float[] ColliderOffset;
        public float[] OneWayColliderSize;
        [Space(10)]
        [Header("Sounds")]
        public string ShowSfxName;
        public string HideSfxName;

        [ReadOnly] public string CurrentState;

        protected Animator _animator;
        /// <summary>
        /// Counts down in Update; a negative value means the next automatic switch is due.
        /// </summary>
        protected float _timer;
        protected Collider2D _collider;
        /// <summary>
        /// Set at the end of Start; until then TurnOn, TurnOff, Update and the enable/disable Reset
        /// calls do nothing.
        /// </summary>
        protected bool _wasStarted = false;
        /// <summary>
        /// Set by TurnOn and TurnOff; Reset keeps a changed state instead of the default unless
        /// both automatic flags are on. HardReset clears it.
        /// </summary>
        protected bool _wasChanged;
        protected BoxCollider2D _boxCollider2D;
        protected BoxCollider2D _oneWayboxCollider2D;
        protected Vector3 _positionOriginal;
        protected Vector3 _oneWayPositionOriginal;
        protected Vector3 _lightPositionOriginal;

        protected void Awake()
        {
            _boxCollider2D = gameObject.GetComponent<BoxCollider2D>();
            _oneWayboxCollider2D = OneWayCollider.GetComponent<BoxCollider2D>();
            _collider = GetComponent<Collider2D>();
            _animator = PlatformGfx.GetComponent<Animator>();
            if (PlatformState == null)
            {
                PlatformState = new MMStateMachine<PlatformStates>(gameObject, false);
            }

            SetSizes();
        }
        
        protected void Start()
        {
            // Captured after Awake's SetSizes, so these originals already include the size-based
            // placement of the one-way collider and light, which SetOffsetByAnimation adds onto.
            _positionOriginal = transform.localPosition;
            _oneWayPositionOriginal = OneWayCollider.transform.localPosition;
            if (Light != null) _lightPositionOriginal = Light.transform.localPosition;
            SetSizes();

            _wasStarted = true;
            // Reset needs the originals above, because SetTurnedOn and SetTurnedOff move the
            // platform relative to them through SetOffsetByAnimation.
            Reset();
        }

        protected void OnValidate()
        {
            SetSizes();
        }
        
        protected void Update()
        {
            if (_wasStarted)
            {
                // During time freeze the timer stops, so the platform holds its state until time
                // resumes.
                if (BGLevelManager.Instance.IsTimeFreezeActivated)
                {
                    return;
                }
                
                if (IsActivated)
                {
                    // The timer is only checked here, not reset; TurnOn and TurnOff restart it. If
                    // the matching automatic flag is off, it stays negative and the platform stays
                    // as it is.
                    if (_timer < 0)
                    {
                        if (AutomaticTurnOn && (PlatformState.CurrentState == PlatformStates.Off))
                        {
                            TurnOn();
                            return;
                        }
                        
                        if (AutomaticTurnOff && (PlatformState.CurrentState == PlatformStates.On))
                        {
                            TurnOff();
                            return;
                        }
                    }
                    else
                    {
                        _timer -= Time.deltaTime;    
                    }
                }
            }
        }
        
        /// <summary>
        /// Sets the size of the sprites
        /// </summary>
        protected void SetSizes()
        {
            _boxCollider2D = gameObject.GetComponent<BoxCollider2D>();
            if (OneWayCollider != null)
            {
                _oneWayboxCollider2D = OneWayCollider.GetComponent<BoxCollider2D>();    
            }
            
            _collider = GetComponent<Collider2D>();
            // (sprite renderer components are late to the game so we get them every time someone tries to update their values)
            SpriteRenderer objectRenderer = PlatformGfx.GetComponent<SpriteRenderer>();
            Vector2 initialSize = objectRenderer.size;
            
            if (IsHorizontal)
            {
                // Graphic length is Size * _centerWidth plus both end offsets; for example, Size 3
                // gives 3 * 0.32 + 0 + 0.38 = 1.34.
                initialSize.x = ((Size * _centerWidth) + _leftOffset + _rightOffset) + 0;
            }
            else
            {
                initialSize.y = ((Size * _centerWidth) + _leftOffset + _rightOffset) + 0;
            }

            objectRenderer.size = initialSize;
            
            if (IsHorizontal)
            {
                // Collider length is Size * _centerWidth + _colliderAddition, for example 0.96 +
                // 0.26 = 1.22. Its centre is half that plus _colliderLeftAddition, 0.61 + 0.26 =
                // 0.87, so it starts 0.26 right of the pivot, and the light sits at that centre.
                _boxCollider2D.size = new Vector2((Size * _centerWidth) + _colliderAddition, 0.32f);
                _boxCollider2D.offset = new Vector2((_boxCollider2D.size.x * 0.5f) + _colliderLeftAddition, -0.16f);
                
                if (Light != null)
                {
                    Light.transform.localPosition = new Vector3(_boxCollider2D.offset.x, -0.16f, 0);
                }
            }
            else
            {
                // Vertical colliders count one extra tile. For example, Size 3 gives (3 + 1) *
                // 0.32 + 0.26 = 1.54 tall, centred at -0.77 + 0.26 = -0.51, so it extends downward
                // from 0.26 above the pivot.
                _boxCollider2D.size = new Vector2(0.32f, ((Size + 1) * _centerWidth) + _colliderAddition);
                _boxCollider2D.offset = new Vector2(0.48f, -_boxCollider2D.size.y * 0.5f + _colliderLeftAddition);
                
                if (Light != null)
                {
                    Light.transform.localPosition = new Vector3(0.48f, _boxCollider2D.offset.y, 0);    
                }
            }

            // fix one-way collider position
            Vector3 oneWayCollider = OneWayCollider.transform.localPosition;
            // The one-way collider is placed at the graphic's x size; in the vertical case
            // initialSize.x is still the renderer's untouched width.
            oneWayCollider.x = initialSize.x;
            OneWayCollider.transform.localPosition = oneWayCollider;

            if (IsHorizontal)
            {
                // The background extends 0.32 past the graphic horizontally, or 0.64 vertically,
                // keeping its other dimension.
                initialSize.x = initialSize.x + (0.32f);
                initialSize.y = BackgroundSprite.size.y;
            }
            else
            {
                initialSize.x = BackgroundSprite.size.x;
                initialSize.y = initialSize.y + (0.64f);
            }
            
            BackgroundSprite.size = initialSize;
        }

        /// <summary>
        /// Shifts the platform, the light and the one-way collider along local x by
        /// ColliderOffset[index] from the originals captured in Start. It also resizes the one-way
        /// collider to OneWayColliderSize[index], with its left edge at its local origin.
        /// </summary>
        public void SetOffsetByAnimation(int index)
        {
            Vector3 position = _positionOriginal;
            position.x = _positionOriginal.x + ColliderOffset[index];
            transform.localPosition = position;
            
            position = _lightPositionOriginal;
            position.x = _lightPositionOriginal.x + ColliderOffset[index];
            
            if (Light != null)
            {
                Light.transform.localPosition = position;
            }

            if (_oneWayboxCollider2D != null)
            {
                Vector2 size = new Vector2(OneWayColliderSize[index], _oneWayboxCollider2D.size.y);
                _oneWayboxCollider2D.size = size;
                _oneWayboxCollider2D.offset = new Vector2(size.x * 0.5f, _oneWayboxCollider2D.offset.y); 
            
                position = _oneWayPositionOriginal;
                // The one-way object also moves right by its own new width; for example, original
                // 1.34, width 0.5 and offset 0.1 put it at 1.94.
                position.x = _oneWayPositionOriginal.x + size.x + ColliderOffset[index];
                
                OneWayCollider.transform.localPosition = position;
            }
        }

        public void TurnOn()
        {
            if (_wasStarted)
            {
                // Acts only from Off, so repeated calls do not retrigger the animation, sound or
                // event.
                if (PlatformState.CurrentState == PlatformStates.Off)
                {
                    Helpers.ResetParameters(_animator);
                    _animator.SetTrigger("Show");
                    // The platform now stays On for WaitForHide seconds before Update can hide it.
                    _timer = WaitForHide;
                    PlatformState.ChangeState(PlatformStates.On);
                    PlayShowSfx();
                    _wasChanged = true;
                    
                    if (EventOnOn != null)
                    {
                        EventOnOn.Invoke();
                    }    
                }
            }
        }
        
        public void TurnOff()
        {
            if (_wasStarted)
            {
                if (PlatformState.CurrentState == PlatformStates.On)
                {
                    Helpers.ResetParameters(_animator);
                    _animator.SetTrigger("Hide");
                    _timer = WaitForShow;
                    PlatformState.ChangeState(PlatformStates.Off);
                    PlayHideSfx();
                    _wasChanged = true;
                    if (EventOnOff != null)
                    {
                        EventOnOff.Invoke();
                    }    
                }
            }
        }
        
        
        public void Toggle()
        {
            if (PlatformState.CurrentState == PlatformStates.On)
            {
                TurnOff();
            }
            else
            {
                TurnOn();
            }
        }
        
        public void EnableCollidersCheck()
        {
            _collider.enabled = true;
            OneWayCollider.SetActive(true);
        }

        public void DisableColliders()
        {
            _collider.enabled = false;
            OneWayCollider.SetActive(false);
        }
        
        /// <summary>
        /// Jumps straight to the shown pose without sound, event or timer change, using the last
        /// offset index, 7, enabling the colliders and calling the light's FadeIn.
        /// </summary>
        public void SetTurnedOn()
        {
            PlatformState.ChangeState(PlatformStates.On);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("SetShown");
            SetOffsetByAnimation(7);
            EnableCollidersCheck();
            if (Light != null)
            {
                Light.GetComponent<LightColorAnimation>().FadeIn(0);
            }
        }
        
        /// <summary>
        /// Hidden counterpart of SetTurnedOn: colliders off, offset index 0 and light faded out,
        /// with no sound, event or timer change.
        /// </summary>
        public void SetTurnedOff()
        {
            PlatformState.ChangeState(PlatformStates.Off);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("SetHidden");
            DisableColliders();
            SetOffsetByAnimation(0);
            if (Light != null)
            {
                Light.GetComponent<LightColorAnimation>().FadeOut(0, null);
            }
        }
        
        protected void Reset()
        {
            _timer = WaitForShow + DelayOnStart;
            
            if (_wasChanged)
            {
                // A state changed by TurnOn or TurnOff survives Reset unless the platform switches
                // both ways automatically, in which case the default is restored.
                if (!AutomaticTurnOn || !AutomaticTurnOff)
                {
                    return;
                }    
            }
            
            PlatformState.ChangeState(DefaultState);
            
            if (PlatformState.CurrentState == PlatformStates.On)
            {
                SetTurnedOn();
            }
            else if (PlatformState.CurrentState == PlatformStates.Off)
            {
                SetTurnedOff();
            }
        }

        public void HardReset()
        {
            _wasChanged = false;
                
            Reset();
        }

        protected void OnDisable()
        {
            // Both disable and enable reset, so a re-enabled platform restarts its timer and,
            // unless the change is kept, returns to its default state.
            if (_wasStarted)
            {
                Reset();    
            }
        }

        protected void OnEnable()
        {
            if (_wasStarted)
            {
                Reset();    
            }
        }

        
        protected void PlayShowSfx()
        {
            SoundManager.Instance.PlaySound(ShowSfxName, gameObject);
        }
        
        protected void PlayHideSfx()
        {
            SoundManager.Instance.PlaySound(HideSfxName, gameObject);
        }
    }
}
