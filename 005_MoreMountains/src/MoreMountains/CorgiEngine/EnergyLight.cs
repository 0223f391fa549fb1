/*
 * Timed light that fades in when turned on and enables its trigger collider, then counts down
 * ActiveTime before fading out. If it enters a trigger tagged "MagneticEnergyField", it stops its
 * MovementAmplitude and glides toward that field's position. When the timer runs out,
 * TurnOffEnergyLight fades it out. DisableObject then resets all state once the fade has had
 * _fadeTime seconds. _isTurnedOn drives the countdown, while IsActive stays true until that reset.
 * TurnOnEnergyLight relies on _collider, so Start must have run first.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
	public class EnergyLight : MonoBehaviour
    {
        /// the time (in seconds) the light stays on
        public float ActiveTime = 5.0f;

        public GameObject EnergyLightObject;
        public GameObject Light;
        public SpriteRenderer LightGraphics;

        [ReadOnly]
        public bool IsActive;


        [Header("Sounds")]
        public string TurnOnSfxName;
        public string TurnOffSfxName;

        private readonly float _fadeTime = 0.25f;

        private LightColorAnimation _lightColorAnim;
        private float _timer;
        private bool _isTurnedOn;
        private Collider2D _collider;

        protected bool _isMagnetized;
        protected Vector2 _magnetPosition;
        private Vector2 _velocity = Vector2.zero;
        protected Vector2 _offset = new Vector2(0f, 0f);
        protected float _smoothTime = 0.05f;
        protected float _maxSpeed = 8f;
        
        private void Start()
        {
            _collider = GetComponent<Collider2D>();
            // The collider stays off while the light is inactive, so a field cannot magnetize a
            // light that is off.
            _collider.enabled = false;
        }
        private void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.gameObject.tag == "MagneticEnergyField")
            {
                // The field's position is sampled once on entry; later movement of the field is
                // not followed.
                _isMagnetized = true;                
                EnergyLightObject.GetComponent<MovementAmplitude>().enabled = false;
                _magnetPosition = collider.transform.position;                
            }
        }

        private void Update()
        {
            if (_isTurnedOn)
            {
                _timer -= Time.deltaTime;
                if (_timer > 0.0f)
                {
                    // Pulling waits until the fade-in is over: with ActiveTime 5 and a 0.25 s
                    // fade, motion starts once the timer drops below 4.75.
                    if(_isMagnetized && _timer < ActiveTime - _fadeTime)
                    {
                        // SmoothDamp with a 0.05 s smooth time, capped at 8 units per second, so
                        // the light settles quickly on the field.
                        transform.position = Vector2.SmoothDamp((Vector2)transform.position, _magnetPosition, ref _velocity,
                            _smoothTime, _maxSpeed, Time.deltaTime);
                    }
                    return;
                }

                // This is reached once, because turning off clears _isTurnedOn and stops the
                // countdown.
                TurnOffEnergyLight();
            }
        }
        public void TurnOnEnergyLight()
        {
            // Resetting the local position returns a light that an earlier field moved back to its
            // parent's origin.
            transform.localPosition = Vector3.zero;
            EnergyLightObject.GetComponent<MovementAmplitude>().Reset();
            _lightColorAnim = Light.GetComponent<LightColorAnimation>();

            EnergyLightObject.SetActive(true);
            _timer = ActiveTime;
            _isTurnedOn = true;
            _isMagnetized = false;

            _lightColorAnim.FadeIn(_fadeTime);
            // The sprite fades to full alpha over the same time as the light colour animation.
            StartCoroutine(MMFade.FadeSprite(LightGraphics, _fadeTime, new Color(1f, 1f, 1f, 1f), false));
            IsActive = true;

            _collider.enabled = true;

            PersistentSingleton<SoundManager>.Instance.PlaySound(TurnOnSfxName, gameObject);
        }

        public void TurnOffEnergyLight()
        {

            // Does nothing if the light was never turned on or has already been disabled.
            if (IsActive)
            {
                _isTurnedOn = false;
                _lightColorAnim.FadeOut(_fadeTime);
                StartCoroutine(MMFade.FadeSprite(LightGraphics, _fadeTime, new Color(1f, 1f, 1f, 0f), false));
                // DisableObject is deferred by _fadeTime so the object is hidden only after the
                // fade-out ends.
                Invoke("DisableObject", _fadeTime);
                PersistentSingleton<SoundManager>.Instance.PlaySound(TurnOffSfxName, gameObject);
           }
        }
        private void DisableObject()
        {
            EnergyLightObject.SetActive(false);
            IsActive = false;
            _isTurnedOn = false;
            _isMagnetized = false;
            _collider.enabled = false;
            transform.localPosition = Vector3.zero;
            // MovementAmplitude is re-enabled here because magnetization disabled it.
            EnergyLightObject.GetComponent<MovementAmplitude>().enabled = true;            
        }
    }
}
