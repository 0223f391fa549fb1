/*
 * Interactable zip line power switch. Initialization and TriggerButtonAction only defer to
 * InteractableItem. After the base button event call, CallEventOnTriggerButtonAction then calls
 * TurnOn.
 */
using UnityEngine;
using MoreMountains.Tools;
using Rewired;

namespace MoreMountains.CorgiEngine
{
    // <summary>
    // Basic button logic for zip line power switches
    // </summary>
    public class ZipLineTrigger : InteractableItem
    {
        public override void Initialization()
        {
            base.Initialization();
        }

        public override void TriggerButtonAction()
        {
            base.TriggerButtonAction();
        }

        public override void CallEventOnTriggerButtonAction()
        {
            base.CallEventOnTriggerButtonAction();

            TurnOn();
        }

        protected void TurnOn()
        {

        }

        protected void TurnOff()
        {

        }
    }
}
