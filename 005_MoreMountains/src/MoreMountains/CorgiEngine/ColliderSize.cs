/*
 * Resizes a rectangular object from Width and Height. SetSizes rewrites this object's
 * BoxCollider2D and, when they exist, the children named KillZone, Graphics and Graphics/Particles
 * to match. The box is laid out with the object's pivot as its top-left corner, extending right
 * and down. Because the component runs in edit mode, OnValidate fires EventOnResize on every
 * inspector change. SetSizes relies on Start having cached the collider first.
 */
using UnityEngine;
using UnityEngine.Events;


namespace MoreMountains.CorgiEngine
{
	[ExecuteInEditMode]
	public class ColliderSize : MonoBehaviour
    {
        public float Width              = 1f;
        public float Height             = 1f;
        public float WidthMargin;
        public float WidthOffset;
        public float HeightOffset;

        /// <summary>
        /// How far the collider's top edge sits below the pivot; the collider height also shrinks
        /// by the same amount.
        /// </summary>
        public float HeightMinusOffset;

        public bool DoCenter;


        [Header("Killzone")]
        public bool HasKillingBottom = true;

        public float KillZoneHeight = 0.05f;

        public UnityEvent EventOnResize;

        public float KillZoneOffset;

        public bool KillZoneEntireArea;

        [HideInInspector]
        public float HandleRadious = 0.05f;
        public float EditorSnapping = 0.08f;
        public GameObject ChildrenObject;
        
        private GameObject _killZone;
        private GameObject _graphicsObj;
        private BoxCollider2D _collider;

        private void Start () 
        {
            _collider = gameObject.GetComponent<BoxCollider2D>();
        }
        
        protected void OnValidate () 
        {	
     
            if (EventOnResize != null)
            {
                EventOnResize.Invoke();
            }
        }
		
        public void SetSizes () 
        {          
            // Inactive or disabled objects are left untouched.
            if (!isActiveAndEnabled)
            {
                return;
            }
            
            // Children are found by exact name; if a child is missing, its field keeps whatever it
            // held before.
            if (gameObject.transform.Find("KillZone"))
            {
                _killZone = gameObject.transform.Find("KillZone").gameObject;
            }
            
            if (gameObject.transform.Find("Graphics"))
            {
                _graphicsObj = gameObject.transform.Find("Graphics").gameObject;
            }


            // Example: Width 4, WidthMargin 0.5, Height 2 and HeightMinusOffset 0.25 give size (3,
            // 1.75) and offset (2, -1.125), so the box spans x 0.5 to 3.5 and y -0.25 to -2.
            Vector2 size   = _collider.size;
            size.x      = Width - (2 * WidthMargin);
            size.y      = Height - HeightMinusOffset;

            _collider.size     = size;

            // Listeners run after the new size is written but before the offset is updated.
            if (EventOnResize != null)
                EventOnResize.Invoke();

			Vector2 offset  = _collider.offset;
            offset.x    = (size.x / 2) + WidthMargin;
            offset.y    = -(size.y / 2) - HeightMinusOffset + HeightOffset;
            
            // DoCenter centres the box horizontally on the pivot; WidthOffset is still added
            // afterwards.
            if (DoCenter)
            {
                offset.x    = 0;
            }

            offset.x    += WidthOffset;
            _collider.offset   = offset;
            
            if (_killZone)
            {
                BoxCollider2D killCollider = gameObject.transform.Find("KillZone").GetComponent<BoxCollider2D>();
                Vector2 killOffset = offset;
                Vector2 killSize = size;
                if (KillZoneEntireArea)
                {
                    killSize = size;
                    killOffset = offset;
                }
                else
                {
                    // Unless it covers the entire area, the kill zone is a strip KillZoneHeight
                    // tall with the main box's width and x position, and its top edge sits
                    // KillZoneOffset above the pivot.
                    killSize.y = KillZoneHeight;
                    killOffset.y = -KillZoneHeight*0.5f + KillZoneOffset;
                }

                killCollider.size = killSize;
                killCollider.offset = killOffset;
            }

            if (_graphicsObj)
            {
                SpriteRenderer spriteR  = _graphicsObj.GetComponent<SpriteRenderer>();
                Vector2 spriteSize      = spriteR.size;
                spriteSize.x            = Width;
                spriteSize.y            = Height;

                spriteR.size       = spriteSize;

                Vector2 spritePos  = _graphicsObj.transform.localPosition;
                // Placing the sprite at half its size centres it in the Width by Height box that
                // hangs down and right from the pivot.
                spritePos.x        = spriteSize.x / 2f;
                spritePos.y        = -spriteSize.y / 2f;

                _graphicsObj.transform.localPosition   = spritePos;
                
                if (_graphicsObj.transform.Find("Particles"))
                {
                    GameObject particles    = _graphicsObj.transform.Find("Particles").gameObject;
                    Vector2 particleScale   = particles.transform.localScale;
                    particleScale.x         = Width;
                    particles.transform.localScale = particleScale;

                    Vector2 particlePos = particles.transform.localPosition;
                    // Half the height up from the Graphics centre puts the particles on the box's
                    // top edge, with their x scale stretched to the full width.
                    particlePos.y       = Height/2f;
                    particles.transform.localPosition  = particlePos;
                }
            }

            // Kill zone visibility is set last, so a switched-off zone still keeps the sizes
            // computed above.
            if (_killZone)
            {
                _killZone.GetComponent<BoxCollider2D>().enabled = HasKillingBottom;
                _killZone.SetActive(HasKillingBottom);
            }
        }
	}
}
