/*
 * Marks a one-time unlockable spot: Activate announces the unlock with an UnlockablesEvent
 * carrying UnlockableID and turns on its effect objects. SetActivated and SetInactivated set the
 * look again without raising the event.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class CreationUnlockable : MonoBehaviour
    {
        public string UnlockableID;
        
        [Space(10)]
        [Header("Particles")]
        public GameObject ParticleObject;
        public GameObject ActivationStartPFX;
            
        public void Activate()
        {
            MMEventManager.TriggerEvent(new UnlockablesEvent(UnlockableID, UnlockableEventType.Simple));
            if (ActivationStartPFX)
            {
                ActivationStartPFX.SetActive(true);
            }
            if (ParticleObject)
            {
                ParticleObject.SetActive(true);
            }
        }

        //when loading ActivatePosition
        public void SetActivated()
        {
            if (ParticleObject)
                ParticleObject.SetActive(true);
        }

        /// <summary>
        /// Besides hiding the particles, this switches off the collider and the InteractableItem,
        /// so the spot no longer responds to interaction.
        /// </summary>
        public void SetInactivated()
        {
            if (ParticleObject)
                ParticleObject.SetActive(false);
            
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
            gameObject.GetComponent<InteractableItem>().Enabled = false;
        }
    }
}
