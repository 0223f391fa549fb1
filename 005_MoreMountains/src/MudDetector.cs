/*
 * Reacts when a collider named "Hitbox" enters this trigger. It finds a BGCorgiController on that
 * collider or its parents and asks the parent object's FluidManager for a splash at this trigger's
 * x offset from the parent. It passes the controller's vertical speed, with direction -1 when the
 * hitbox's x scale is positive and 1 otherwise. MudManager adds this component to its "Trigger"
 * children.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class MudDetector : MonoBehaviour
{
    public float SplashDelayInSec = 0.01f;

    protected BGCorgiController _controller;
    
    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.name == "Hitbox")
        {
            _controller = hit.GetComponent<BGCorgiController>();

            // Used when the controller sits on a parent rather than on the hitbox itself.
            if (_controller == null && hit.gameObject.transform.parent != null)
            {
                _controller = hit.gameObject.GetComponentInParent<BGCorgiController>();
            }
            
            if (_controller == null)
            {
                return; //This wasnt corgi controller
            }

            if(hit.gameObject.transform.localScale.x > 0)
            {
                // The splash point is this trigger's x relative to the parent, not the player's x.
                transform.parent.GetComponent<FluidManager>().InvokeSplash(transform.position.x - (float)transform.parent.position.x,
                    _controller.Speed.y, false, -1);
            }
            else
            {
                transform.parent.GetComponent<FluidManager>().InvokeSplash(transform.position.x - (float)transform.parent.position.x,
                    _controller.Speed.y, false, 1);
            }
        }
    }
}
