/*
 * Each frame, places this object at a target's position plus an offset. It can copy the target's
 * local rotation and mirror itself and the offset when the target's sprite is flipped. It can also
 * convert the target's world position into a point on this object's own Canvas.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
    public class FollowObject : MonoBehaviour
    {
        public GameObject ObjectToFollow;
		public Vector3 PositionOffset = Vector3.zero;
		public bool FlipOnObjectFlip = false;
		public bool IsFollowRotation = false;
		public bool WorldSpaceToCanvasSpace = false;
		protected Character _character;		
		protected SpriteRenderer _spriteRenderer;		
		public Canvas _canvas;

        // Use this for initialization
        public void Start()
        {
			if(ObjectToFollow == null)
			{
				// With no target assigned, falls back to the first player registered with the
				// level manager.
				ObjectToFollow = Singleton<LevelManager>.Instance.Players[0].gameObject;
			}
			_character = ObjectToFollow.GetComponent<Character>();
			_spriteRenderer = ObjectToFollow.GetComponent<SpriteRenderer>();
			_canvas = GetComponent<Canvas>();
        }

        // Update is called once per frame
        public void Update()
        {
            if (ObjectToFollow == null)
            {
                return;
            }
			
			Vector3 positionOffset = PositionOffset;
			
			// Mirroring needs both a Character and a SpriteRenderer on the target. Example: offset
			// (0.5, 1, 0) becomes (-0.5, 1, 0) when flipX is set.
			if(FlipOnObjectFlip && _character != null && _spriteRenderer != null)
			{
				if(_spriteRenderer.flipX)
				{
					transform.localScale = new Vector3(-1f,1f,1f);
					positionOffset.x = -PositionOffset.x;
				}
				else
				{
					transform.localScale = Vector3.one;
				}
			}
			
			if(IsFollowRotation)
			{
				transform.localRotation = ObjectToFollow.transform.localRotation;
			}
			
			if(WorldSpaceToCanvasSpace)
			{
				// The offset is added after conversion, so in this mode it is in the canvas's
				// world units.
				transform.position = WorldToUISpace(_canvas, ObjectToFollow.transform.position) + positionOffset;
			}
			else
			{
				transform.position = ObjectToFollow.transform.position + positionOffset;
			}
        }
		
		
				
		/// <summary>
		/// Projects a world point to the screen with the main camera, maps it into the canvas
		/// rectangle and returns that local point as a world position in canvas space.
		/// </summary>
		Vector3 WorldToUISpace(Canvas parentCanvas, Vector3 worldPos)
		{
		    //Convert the world for screen point so that it can be used with ScreenPointToLocalPointInRectangle function
		    Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		    Vector2 movePos;
	
		    //Convert the screenpoint to ui rectangle local point
		    RectTransformUtility.ScreenPointToLocalPointInRectangle(parentCanvas.transform as RectTransform, screenPos, parentCanvas.worldCamera, out movePos);
		    //Convert the local point to world point
		    return parentCanvas.transform.TransformPoint(movePos);
		}
    }
}
