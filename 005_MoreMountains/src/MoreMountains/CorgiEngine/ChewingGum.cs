/*
 * Keeps the BoxCollider2D matching Width tiles whenever inspector values change, even in edit
 * mode.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	[ExecuteInEditMode]
    public class ChewingGum : MonoBehaviour
	{
		private const float _aboveTerrainOffset = 0.02f;
		private const float _tileWidth = 0.32f;		
		private const float _colliderOffset = 0.08f;

		public int Width = 2;

		protected void OnValidate()
		{
			SetSizes();
        }

		private void SetSizes()
		{
			BoxCollider2D _boxCollider = GetComponent<BoxCollider2D>();
			Vector2 _size = _boxCollider.size;
			Vector2 _offset = _boxCollider.offset;
			_size.x = Width * _tileWidth;
			// Using half the width as the offset puts the box's left edge at the pivot: Width 2
			// gives size 0.64 and offset 0.32.
			_offset.x = _size.x / 2f;
			_offset.y = _aboveTerrainOffset;
			_boxCollider.size = _size;
			_boxCollider.offset = _offset;
		}
	}
}
