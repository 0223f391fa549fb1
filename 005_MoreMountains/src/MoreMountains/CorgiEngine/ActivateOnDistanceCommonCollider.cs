/*
 * Copies this object's 2D collider shape onto each direct child that has an ActivateOnDistance, so
 * the children's triggers cover the parent's area. It runs from OnValidate, and ExecuteInEditMode
 * lets it run in the editor outside play mode.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    [ExecuteInEditMode]
    public class ActivateOnDistanceCommonCollider : MonoBehaviour
    {
        protected Collider2D _collider;
        
        protected void OnValidate()
        {
            SetColliderToChildrens();
        }

        protected void SetColliderToChildrens()
        {
            _collider = GetComponent<Collider2D>();
            
            foreach (Transform child in transform)
            {
                if (child.gameObject.GetComponent<MoreMountains.CorgiEngine.ActivateOnDistance>())
                {
                    var newOffset = _collider.offset;
                    // Shifts the offset by the child's local position so the child's collider sits
                    // where the parent's does; for example, parent offset (0,0) and child at (3,1)
                    // give child offset (-3,-1).
                    newOffset -= (Vector2) child.gameObject.transform.localPosition;   
                    
                    BoxCollider2D b = child.gameObject.GetComponent<BoxCollider2D>();
                    CircleCollider2D c = child.gameObject.GetComponent<CircleCollider2D>();
                    if (b)
                    {
                        // A shape is copied only when the child's collider type matches the
                        // parent's, and a box is checked before a circle.
                        if (b.GetType() == _collider.GetType())
                        {
                            b.size = _collider.GetComponent<BoxCollider2D>().size;
                            b.offset =  newOffset;
                        }
                    }
                    else if (c && (c.GetType() == _collider.GetType()))
                    {
                        c.radius = _collider.GetComponent<CircleCollider2D>().radius;
                        c.offset = newOffset;
                    }
                }
            }
        }
    }
}
