/*
 * A platform that follows a path. It starts frozen. When it reaches the end of the path it turns
 * off its collider and freezes again. Calling SetDisabled before initialization skips the whole
 * setup.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{ 
    public class ButtonFloorMovingPart : BGPlatformPathMovement
    {
        protected bool _isDisabled;

        protected override void Initialization()
        {
            if (_isDisabled) return;
            
            base.Initialization();
            
            ForbidMovement();
        }
        
        public override void EndReached()
        {
            _collider2D.enabled = false;
            
            ForbidMovement();
        }

        public void SetDisabled()
        {
            _isDisabled = true;
        } 
    }
}
