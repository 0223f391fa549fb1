/*
 * Keeps the BoxCollider2D and SpriteRenderer widths of a log equal to Width tiles, updating them
 * whenever the value changes in the Inspector.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	// this class adjusts the size of a log
	public class Log : MonoBehaviour
	{
		private const float _tileWidth = 0.32f;

		public int Width = 2;

		protected void OnValidate()
		{
			SetSizes();
		}

		private void SetSizes()
		{
			BoxCollider2D bc = GetComponent<BoxCollider2D>();
			Vector2 bcSize = bc.size;
			// With Width = 2, both widths become 0.64, and the heights are left as they were.
			bcSize.x = Width * _tileWidth;
			bc.size = bcSize;

			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			Vector2 srSize = sr.size;
			srSize.x = Width * _tileWidth;
			sr.size = srSize;
		}
	}
}
