/*
 * Links a trigger zone to the HiddenAreas component two levels up its hierarchy. Touching the zone
 * reveals that area. A level start or player death hides it again. It receives CorgiEngineEvent
 * only while enabled.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace CreativeSpore.SuperTilemapEditor
{
    public class HiddenArea : MonoBehaviour, MMEventListener<CorgiEngineEvent>
    {
        void OnTriggerEnter2D(Collider2D col)
        {
            Reveal();
        }

        public void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
        {
            // All other event types fall through and are ignored. Hide does nothing if the area is
            // already hidden.
            switch (corgiEngineEvent.EventType)
            {
                case CorgiEngineEventTypes.LevelStart:
                    Hide();
                    break;
                case CorgiEngineEventTypes.PlayerDeath:
                    Hide();
                    break;
            }
        }

        private void Reveal()
        {
            // The grandparent must carry HiddenAreas, otherwise GetComponent returns null and this
            // call throws.
            transform.parent.transform.parent.GetComponent<HiddenAreas>().Reveal();
        }
        private void Hide()
        {
            transform.parent.transform.parent.GetComponent<HiddenAreas>().Hide();
        }

        protected void OnEnable()
        {
            // Paired with OnDisable so a disabled object never receives events.
            this.MMEventStartListening<CorgiEngineEvent>();
        }

        protected void OnDisable()
        {
            this.MMEventStopListening<CorgiEngineEvent>();
        }
    }
}
