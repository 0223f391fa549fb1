/*
 * Relays collider and offset calls from this object to the PlatformChildrenHiding on
 * PlatformChildren.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    public class PlatformChildrenHidingSupport : MonoBehaviour
    {
        public GameObject PlatformChildren;
        
        protected PlatformChildrenHiding _platformChildrenHiding;
        
        protected void Start()
        {
            GetReference();
        }

        protected void SetOffsetByAnimation(int index)
        {
            // Each relay looks the target up first, so it works even if called before Start.
            GetReference();
            
            if (_platformChildrenHiding != null)
            {
                _platformChildrenHiding.SetOffsetByAnimation(index);
            }
        }
        
        public void EnableCollidersCheck()
        {
            GetReference();
            
            if (_platformChildrenHiding != null)
            {
                _platformChildrenHiding.EnableCollidersCheck();
            }
        }

        public void DisableColliders()
        {
            GetReference();
            
            if (_platformChildrenHiding != null)
            {
                _platformChildrenHiding.DisableColliders();
            }
        }

        private void GetReference()
        {
	        // The lookup is cached once found. If PlatformChildren lacks the component, the field
	        // stays null, each call tries again and the relays do nothing.
	        if (_platformChildrenHiding == null)
	        {
		        _platformChildrenHiding = PlatformChildren.GetComponent<PlatformChildrenHiding>();
	        }
        }
    }
}
