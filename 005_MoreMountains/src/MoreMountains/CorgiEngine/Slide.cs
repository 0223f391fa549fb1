/*
 * Turns the player's slide animation on while it is inside this trigger. Entry only counts when
 * player 0's controller reports it is standing on this object. The character is then turned to
 * face the slide direction, animator parameters are reset, the Slide bool is set, and SlideId is
 * set to 0 where that parameter exists. Leaving resets the parameters and clears Slide.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class Slide : MonoBehaviour
    {
        public bool IsDirectionToRight;

        private void OnTriggerEnter2D(Collider2D collider) {
            if (collider.CompareTag("Player")) {
                // Contact is ignored unless player 0 is standing on this very object at the moment
                // of entry.
                if (LevelManager.Instance.Players[0].gameObject
                    .GetComponent<BGCorgiController>().StandingOn != this.gameObject) {
                    return;
                }

                Animator animator = collider.gameObject.GetComponent<Animator>();
                BGCharacter brunoCharacter = 
                    collider.gameObject.GetComponent<BGCharacter>();

                if (IsDirectionToRight && !brunoCharacter.IsFacingRight ||
                    !IsDirectionToRight && brunoCharacter.IsFacingRight) {
                    brunoCharacter.Flip();
                }

                Helpers.ResetParameters(animator);
                MMAnimator.UpdateAnimatorBool(animator, "Slide", true, 
                    brunoCharacter._animatorParameters);

                MMAnimator.UpdateAnimatorIntegerIfExists(animator, "SlideId", 0);
            }
        }

        private void OnTriggerExit2D(Collider2D collider) {
            if (collider.CompareTag("Player")) {
                Animator animator = collider.gameObject.GetComponent<Animator>();
                BGCharacter brunoCharacter = 
                    collider.gameObject.GetComponent<BGCharacter>();

                Helpers.ResetParameters(animator);
                MMAnimator.UpdateAnimatorBool(animator, "Slide", false, 
                    brunoCharacter._animatorParameters);
            }
        }
    }
}
