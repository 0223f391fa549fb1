/*
 * Fires a list of UnityEvents at set times within a repeating cycle, timed each frame in Update.
 * While the component is enabled, activated and, if script-gated, authorized, Timer advances; each
 * entry fires once when Timer passes its EventTime, and all entries rearm when Timer passes
 * RepeatTime. An optional global limit restarts the cycle and then stops it. Enabling or disabling
 * the component also activates or deactivates the ActivateOnDistance children of ChildrenGroup
 * once the level has started.
 */
using UnityEngine;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;

namespace MoreMountains.Tools
{
    [System.Serializable]
    public class SyncObjects
    {
        /// <summary>
        /// Compared with a strict greater-than, so an entry at 0 fires on the first running frame;
        /// with RepeatTime 1, an entry at 0.5 fires once per cycle.
        /// </summary>
        public float EventTime;
        public UnityEngine.Events.UnityEvent EventCall;
        /// <summary>
        /// Keeps an entry from firing twice in one cycle until ResetList clears it.
        /// </summary>
        [ReadOnly]
        public bool WasActivated;
    }
	public class Synchronizer : MonoBehaviour 
	{
        public bool IsEnabled = true;
        public bool ScriptActivated = false;
        [ReadOnly]
        public bool ScriptActivatedAuthorization = false;
        [ReadOnly]
        public bool IsActivated;
        public List<SyncObjects> SyncGroup;
        public float RepeatTime = 1f;
        [ReadOnly]
        public float Timer;
        /// <summary>
        /// Zero or less turns the global limit off.
        /// </summary>
        public float InactivateAfterGlobalTime = 0f;
        [ReadOnly]
        public float GlobalTimer;
        public GameObject ChildrenGroup;
        public UnityEngine.Events.UnityEvent EventOnDisable;

        void Start () 
		{
            Reset();           
		}
		
		void Update () 
		{
            // While time is frozen, neither timer advances.
            if (BGLevelManager.Instance.IsTimeFreezeActivated)
                return;
            // With ScriptActivated set, the cycle runs only after AuthorizeActivation; otherwise
            // the authorization flag is ignored.
            if (IsEnabled && IsActivated && (!ScriptActivated || (ScriptActivated && ScriptActivatedAuthorization == true)))
            {
                if (InactivateAfterGlobalTime > 0)
                {
                    GlobalTimer += Time.deltaTime;
                    if (GlobalTimer > InactivateAfterGlobalTime)
                    {
                        // Restart sets IsActivated back to IsEnabled, so it is cleared afterwards
                        // to keep the cycle stopped.
                        Restart();
                        IsActivated = false;
                        return;
                    }
                }
                Timer += Time.deltaTime;
            
                foreach(SyncObjects syncObj in SyncGroup)
                {
                    if (!syncObj.WasActivated && Timer > syncObj.EventTime)
                    {
                        syncObj.EventCall.Invoke();
                        syncObj.WasActivated = true;
                    }
                }
                // An entry whose EventTime is above RepeatTime never fires, because Timer restarts
                // first.
                if (Timer > RepeatTime)
                {
                    ResetList();
                    // Setting zero drops the last frame's overshoot, so each cycle runs slightly
                    // longer than RepeatTime.
                    Timer = 0;
                }
            }
		}

        private void ResetList()
        {
            if (SyncGroup != null && SyncGroup.Count > 0)
            {
                foreach (SyncObjects syncObj in SyncGroup)
                {
                    syncObj.WasActivated = false;
                }
            }
        }
        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is added or
        /// reset.
        /// </summary>
        void Reset()
        {
            ResetList();
            Timer = 0;
            GlobalTimer = 0;
            IsActivated = IsEnabled;
        }

        public void AuthorizeActivation()
        {
            ScriptActivatedAuthorization = true;
        }

        public void ForbidActivation()
        {
            ScriptActivatedAuthorization = false;
        }

        public void Restart()
        {
            Reset();
            if (ScriptActivated)
                ForbidActivation();
        }

        protected void OnDisable()
        {
            // Children are left alone before the level starts, but EventOnDisable fires in every
            // case.
            if (ChildrenGroup != null && BGLevelManager.Instance != null && BGLevelManager.Instance.IsLevelStarted)
            {
                foreach (Transform child in ChildrenGroup.transform)
                {
                    if (child != null && child.gameObject != null && child.gameObject.GetComponent<ActivateOnDistance>() != null)
                    {
                        child.gameObject.GetComponent<ActivateOnDistance>().DeactivateObject(true);
                    }
                }
            }
            EventOnDisable.Invoke();
        }

        protected void OnEnable()
        {
            if (ChildrenGroup != null && BGLevelManager.Instance != null && BGLevelManager.Instance.IsLevelStarted)
            {
                foreach (Transform child in ChildrenGroup.transform)
                {
                    if (child != null && child.gameObject != null && child.gameObject.GetComponent<ActivateOnDistance>() != null)
                    {
                        child.gameObject.GetComponent<ActivateOnDistance>().ActivateObject(true, true);
                    }
                }
            }
        }
        /// <summary>
        /// Detaches the children from distance-based activation; it can be run from the inspector's
        /// context menu.
        /// </summary>
        [ContextMenu("Disable Children Distance Activation")]
        public void DisableChildrenDistanceActivation()
        {
            if (ChildrenGroup == null)
                return;
            foreach (Transform child in ChildrenGroup.transform)
            {
                if (child != null && child.gameObject != null && child.gameObject.GetComponent<ActivateOnDistance>() != null)
                {
                    child.gameObject.GetComponent<ActivateOnDistance>().enabled = false;
                    child.gameObject.GetComponent<ActivateOnDistance>().IgnoreActivator = true;
                }
            }
        }
    }
}
