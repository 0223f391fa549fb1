/*
 * A pickable item that refuses pickup for half a second after Start. When picked, it fires every
 * UnityEvent in EventOnPick and can destroy its own GameObject before the base pick logic runs.
 */
using UnityEngine;

using MoreMountains.Tools;
using MoreMountains.InventoryEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    public class BGPickableItem : PickableItem
    {
        public bool DestroyOnPick;
        [Header("Event")]
        public UnityEvent[] EventOnPick;

        protected const float _timeBeforeCanBeTaken = 0.5f;
        protected float _timeSpawned = 0.0f;
        #region INITIALIZATION
        /// <summary>
        /// On Start, we setup our time to catch
        /// </summary>
        protected override void Start()
        {
            base.Start();
            _timeSpawned = Time.time;
        }
        protected override void Pick()
        {
            if (EventOnPick != null)
            {
                for (int i = 0; i < EventOnPick.Length; i++)
                {
                    EventOnPick[i].Invoke();
                }
            }
            if (DestroyOnPick)
            {
                // Unity defers Destroy to the end of the frame, so base.Pick below still runs.
                Destroy(this.gameObject);
            }
            base.Pick();
        }

        protected override bool CheckIfPickable()
        {
            // Picks within 0.5 s of spawning are refused. For example, an item spawned at 3.0 s
            // becomes pickable from 3.5 s, and then the base rules apply.
            if (Time.time < (_timeSpawned + _timeBeforeCanBeTaken))
            {
                return false;
            }

            return base.CheckIfPickable();
        }
        #endregion
    }
}
