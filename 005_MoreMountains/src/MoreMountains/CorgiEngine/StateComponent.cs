/*
 * Keeps a two-value state that can be saved and restored as an integer, with an event for each
 * value. SetState only stores the number; InitState then fires the event matching the stored
 * state, as do the two setters.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine
{
    public class StateComponent : MonoBehaviour, Saveable
    {
        public enum States
        {
            Inactivated,
            Activated
        };

        public States State;

        public UnityEvent EventOnInactivated;
        public UnityEvent EventOnActivated;

        public virtual void InitState()
        {
            if (State == States.Inactivated)
            {
                SetStateInactivated();                
            }
            else if (State == States.Activated)
            {
                SetStateActivated();
            }
        }

        public virtual void SetStateInactivated()
        {
            State = StateComponent.States.Inactivated;
            if (EventOnInactivated != null)
            {
                EventOnInactivated.Invoke();
            }
        }

        public virtual void SetStateActivated()
        {
            State = StateComponent.States.Activated;
            if (EventOnActivated != null)
            {
                EventOnActivated.Invoke();
            }
        }

        public virtual int GetState()
        {
            // Inactivated maps to 0 and Activated to 1. SetState casts back directly, so any other
            // number is stored unchanged and InitState then fires neither event.
            return (int)State;
        }

        public virtual void SetState(int state)
        {
            State = (StateComponent.States)state;
        }

        [Multiline]
        public string NoteInactivated = "";

        [Multiline]
        public string NoteActivated = "";
    }
}
