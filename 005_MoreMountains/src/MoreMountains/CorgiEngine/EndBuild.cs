/*
 * Cross-fades a pair of sprites and an optional light between an off look and an on look. The
 * Player entering and leaving its trigger drives the change, as do direct Activate and Inactivate
 * calls. Start forces the off look by setting alpha. Activate fades the off sprite out and the on
 * sprite in over _fadeTime while the light fades in, and Inactivate does the reverse. Both stop
 * the two running fade coroutines kept in fields before starting new ones, so a quick exit during
 * an entry fade does not leave two fades working on the same sprite.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using DG.Tweening;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Fades a light and sprites in and out
    /// </summary>
    public class EndBuild : MonoBehaviour
    {
        /// <summary>
        /// Optional; fades in and out with the sprites over the same _fadeTime.
        /// </summary>
        public LightColorAnimation Light;

        [Space(10f)] 
        [Header("Sprites")] 
        public SpriteRenderer SpriteRendererOff;
        /// <summary>
        /// Both sprites must be assigned for any sprite fade; with either missing, only the light
        /// and sound change.
        /// </summary>
        public SpriteRenderer SpriteRendererOn;

        [Space(10f)] 
        [Header("Sounds")] 
        public string RuneLightUpSfxName;
        public string RuneLightOffSfxName;
        /// <summary>
        /// When false, the trigger is ignored and the look changes only through Activate and
        /// Inactivate called from other code.
        /// </summary>
        public bool UseTriggerForActivation = true;

        private Coroutine _showCoroutine;
        private Coroutine _hideCoroutine;

        [Space(10f)]
        protected float _fadeTime = 0.5f;

        protected void Start()
        {
            // On Start, we make sure the runes which are supposed to be turned on by default are here. 
            if (SpriteRendererOn && SpriteRendererOff)
            {
                // Only alpha is changed here, so each sprite keeps the color set in the editor at
                // start.
                Color tmpColor = SpriteRendererOn.color;
                tmpColor.a = 0f;
                SpriteRendererOn.color = tmpColor;

                tmpColor = SpriteRendererOff.color;
                tmpColor.a = 1f;
                SpriteRendererOff.color = tmpColor;
            }
        }

        /// <summary>
        /// When the player enters this trigger zone, we activate the build 
        /// </summary>
        /// <param name="collider"></param>
        void OnTriggerEnter2D(Collider2D collider)
        {
            if (UseTriggerForActivation)
            {
                 // Matched by the Player tag, not by layer or character component.
                 if (collider.CompareTag("Player"))
                {
                    Activate();
                }
            }
        }

        void OnTriggerExit2D(Collider2D collider)
        {
            if (UseTriggerForActivation)
            {
                if (collider.CompareTag("Player"))
                {
                    Inactivate();
                }
            }
        }

        /// <summary>
        /// When the build is activated, we fade it in and the light too
        /// </summary>
        public virtual void Activate()
        {
            if (SpriteRendererOff && SpriteRendererOn)
            {
                // Both handles are stopped before two new fades start; Inactivate reuses the same
                // two fields for the reverse pair.
                if (_hideCoroutine != null)
                {
                    StopCoroutine(_hideCoroutine);
                }
                if (_showCoroutine != null)
                {
                    StopCoroutine(_showCoroutine);
                }
                // Example: with _fadeTime 0.5, the off sprite reaches alpha 0 and the on sprite
                // alpha 1 half a second after entry.
                _hideCoroutine = StartCoroutine(MMFade.FadeSprite(SpriteRendererOff, _fadeTime, new Color(1f, 1f, 1f, 0f)));
                _showCoroutine = StartCoroutine(MMFade.FadeSprite(SpriteRendererOn, _fadeTime, new Color(1f, 1f, 1f, 1f)));
            }

            if (Light)
            {
                Light.FadeIn(_fadeTime);
            }

            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                // The sound plays on every call, even when neither the sprites nor the light are
                // assigned.
                PersistentSingleton<SoundManager>.Instance.PlaySound(RuneLightUpSfxName, gameObject);
            }
        }

        /// <summary>
        /// When the build is inactivated, we fade it out and the light too
        /// </summary>
        public void Inactivate()
        {
            if (SpriteRendererOff && SpriteRendererOn)
            {
                if (_hideCoroutine != null)
                {
                    StopCoroutine(_hideCoroutine);
                }
                if (_showCoroutine != null)
                {
                    StopCoroutine(_showCoroutine);
                }
                // _hideCoroutine now fades the on sprite to alpha 0 and _showCoroutine fades the
                // off sprite to alpha 1, so each field still names the direction of its fade.
                _hideCoroutine = StartCoroutine(MMFade.FadeSprite(SpriteRendererOn, _fadeTime, new Color(1f, 1f, 1f, 0f)));
                _showCoroutine = StartCoroutine(MMFade.FadeSprite(SpriteRendererOff, _fadeTime, new Color(1f, 1f, 1f, 1f)));
            }

            if (Light)
            {
                Light.FadeOut(_fadeTime, null);
            }

            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(RuneLightOffSfxName, gameObject);
            }
        }
    }
}
