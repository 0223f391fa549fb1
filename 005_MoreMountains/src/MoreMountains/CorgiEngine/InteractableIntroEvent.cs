/*
 * Event payload holding one intro event type; InteractableIntroManager starts the first intro
 * cutscene on IntroCutScene1.
 */
namespace MoreMountains.CorgiEngine
{
    public struct InteractableIntroEvent
    {
        /// the type of the event
        public InteractableIntroEventTypes EventType;

        public InteractableIntroEvent(InteractableIntroEventTypes eventType)
        {
            EventType = eventType;
        }
    }
}
