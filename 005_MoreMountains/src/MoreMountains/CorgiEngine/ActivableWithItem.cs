/*
 * Interactable whose button action runs directly only when no ItemToActivate is set; with an item
 * set, TriggerButtonAction does nothing and the base action is reached through Unlock.
 */
using MoreMountains.InventoryEngine;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class ActivableWithItem : InteractableItem
    {
        [Header("Activable With Item")] 
        public InventoryItem ItemToActivate;

        public override void TriggerButtonAction()
        {
            // Unity's object truth test, so an item reference to a destroyed object also counts as
            // unset.
            if (!ItemToActivate)
            {
                base.TriggerButtonAction();
            }
        }

        void Unlock()
        {
            base.TriggerButtonAction();
        }

        protected override void OnTriggerEnter2D(Collider2D collider)
        {
            // While Enabled is false, trigger entries are not passed to the base class.
            if (Enabled)
            {
                base.OnTriggerEnter2D(collider);
            }
        }
    }
}
