/*
 * Opens a door by freezing every character and then allowing the door's path movement to run;
 * closing only sets the Idle trigger on this object's animator, when one exists.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    public class SlideDoor : MonoBehaviour
    {
        public GameObject Door;

        public float DoorOpenTime = 0.3f;

        protected Animator _animator;

        private void Start() {
            _animator = this.GetComponent<Animator>();
        }

        public void OpenDoor() {
            BGLevelManager.Instance.FreezeAllCharacters();
            Door.GetComponent<BGPathMovement>().AuthorizeMovement();
        }

        public void CloseDoor() {
            if (_animator) {
                _animator.SetTrigger("Idle");
            }
        }
    }
}
