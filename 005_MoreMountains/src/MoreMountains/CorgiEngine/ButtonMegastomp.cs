/*
 * A button that only animates and kicks the player. TurnOn and TurnOff set their Animator trigger
 * after clearing the opposite one, then play a sound and an optional spawned effect. Start caches
 * the first player's BGCorgiController. ActivateMegastompOnPlayer uses that cached controller to
 * detach the player from any moving platform before applying the button kickback style.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{ 
    /// <summary>
    /// This class manages the megastomp button
    /// </summary>
    public class ButtonMegastomp : MonoBehaviour
    {
        public GameObject TurnOnEffect;
        public GameObject TurnOffEffect;

        [Header("Audio")] 
        public string TurnOnSfxName;
        public string TurnOffSfxName;

        protected Animator _animator;
        protected BGPlatformPathMovement _movingPlatform;
        protected BGCorgiController _controller;
        
        public void Start()
        {
            _animator = GetComponent<Animator>();
            _movingPlatform = GetComponent<BGPlatformPathMovement>();
            _controller = LevelManager.Instance.Players[0].GetComponent<BGCorgiController>();
            // Clears both triggers so nothing queued before Start fires.
            _animator.ResetTrigger("Off");
            _animator.ResetTrigger("On");
        }

        public void TurnOn()
        {
            // Clears the opposite trigger first, so a pending Off from a quick toggle cannot fire
            // after On.
            _animator.ResetTrigger("Off");
            _animator.SetTrigger("On");
            OnEffects();
        }
        
        public void TurnOff()
        {
            _animator.ResetTrigger("On");
            _animator.SetTrigger("Off");
            OffEffects();
        }

        public void ActivateMegastompOnPlayer()
        {
            // Relies on the controller cached in Start, so Start must have run and player 0 must
            // exist when this is called.
            _controller.DetachFromMovingPlatform();
            BGKickback.DoKickback(_controller, KickbackStyles.ButtonMegastompKickback, false);       
        }

        protected void OnEffects()
        {
            SoundManager.Instance.PlaySound(TurnOnSfxName, gameObject);
            
            if (TurnOnEffect != null)
            {
                Instantiate(TurnOnEffect, transform.position, transform.rotation);
            }
        }

        protected void OffEffects()
        {
            SoundManager.Instance.PlaySound(TurnOffSfxName, gameObject);

            if (TurnOffEffect != null)
            {
                Instantiate(TurnOffEffect, transform.position, transform.rotation);
            }
        }
    }
}
