/*
 * Sizes a block from Width and Height counted in 0.32-unit tiles, both in the editor
 * (ExecuteInEditMode, OnValidate) and at Awake. From the same numbers it sets the sprite size, the
 * box collider size and offset, and the x position of the one-way collider.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine

{
	[ExecuteInEditMode]
	public class MovingBlockSize : MonoBehaviour
	{
		[Space(10)]
		[Header("References")]
		public GameObject Block;
		public GameObject OneWayCollider;
		[Space(10)]
		[Header("Numbers :)")]
		[Range(2f,20f)]
		public int Width=2;
		[Range(2f,20f)]
		public int Height=2;
		
		private const float _tileWidth = 0.32f;
		private const float _tileHeight = 0.32f;
		private const float _rightOffset = -0.24f;

		protected void Awake()
		{
			SetSizes();
		}
		protected void OnValidate()
		{
			SetSizes();
		}

		protected void SetSizes()
		{
			
			SpriteRenderer spriteRenderer = Block.GetComponent<SpriteRenderer>();
			Vector2 size = spriteRenderer.size;
			// Example: Width 3 gives a sprite width of (3+2)×0.32 = 1.6 and a collider width of
			// (3+1)×0.32 − 0.24 = 1.04, and the one-way collider is placed at x = 1.6.
			size.x = (Width + 2) * _tileWidth;
			size.y = Height * _tileWidth;
			spriteRenderer.size = size;
			BoxCollider2D boxCollider2D = Block.GetComponent<BoxCollider2D>();
			boxCollider2D.size = new Vector2((Width + 1) * _tileWidth + _rightOffset, Height * _tileWidth);
			// The negative y offset of half the height makes the collider hang downward from the
			// pivot.
			boxCollider2D.offset = new Vector2(_tileWidth*0.125f, -Height*_tileWidth*0.5f);
			Vector3 oneWayLocalPosition = OneWayCollider.transform.localPosition;
			oneWayLocalPosition.x = size.x;
			OneWayCollider.transform.localPosition = oneWayLocalPosition;
			
			
			
		}
	}
}
