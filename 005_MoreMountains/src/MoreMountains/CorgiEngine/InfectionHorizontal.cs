/*
 * Resizes a horizontal infection in the editor to fit WidthInTiles tiles of 0.32 units each.
 * OnValidate runs SetSizes, which sizes the first child's sprite and collider and the Physics
 * collider, then places the right-hand parts and the light from the same width. With WidthInTiles
 * = 3, the sprite is 0.96 wide, both colliders are 1.6 wide with an x offset of 0.56, and the
 * light sits at x = 0.48.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class InfectionHorizontal : MonoBehaviour
	{
		public BoxCollider2D Physics;
		public GameObject LeftPart;
		public GameObject LeftPartDamaged;
		public GameObject RightPart;
		public GameObject RightPartDamaged;
		public GameObject InfectionLight;

		[Range(1, 8)]
		public int WidthInTiles = 1;

		/// <summary>
		/// These are all in world units. The collider gets an extra 0.32 on each side beyond the
		/// sprite width.
		/// </summary>
		private const float _tileWidth = 0.32f;
		private const float _leftOffset = 0.32f;
		private const float _leftColliderOffset = 0.08f;
		private const float _rightOffset = 0.32f;
		private const float _damageRightOffset = -0.16f;

		private GameObject _mainObject;
		private bool _isStarted;

		private void Start()
		{
			_isStarted = true;
		}

		protected void OnValidate()
		{
			SetSizes();
		}

		private void SetSizes()
		{
			_mainObject = transform.GetChild(0).gameObject;

			SpriteRenderer sr = _mainObject.GetComponent<SpriteRenderer>();
			Vector2 srSize = sr.size;
			srSize.x = WidthInTiles * _tileWidth;
			sr.size = srSize;

			BoxCollider2D bc = _mainObject.GetComponent<BoxCollider2D>();
			var bcSize = bc.size;
			// The width is the tile span plus both side margins, for example 0.96 + 0.32 + 0.32 =
			// 1.6.
			bcSize.x = (WidthInTiles * _tileWidth) + _leftOffset + _rightOffset;
			bc.size = bcSize;
			var offset = bc.offset;
			// The offset is half the tile span, shifted right by 0.08, so the collider is not
			// centred on the pivot.
			offset.x = (WidthInTiles * _tileWidth * 0.5f) + _leftColliderOffset;
			bc.offset = offset;

			bcSize = Physics.size;
			bcSize.x = (WidthInTiles * _tileWidth) + _leftOffset + _rightOffset;
			Physics.size = bcSize;
			offset = Physics.offset;
			offset.x = (WidthInTiles * _tileWidth * 0.5f) + _leftColliderOffset;
			Physics.offset = offset;

			// part parts
			Vector3 localPos = RightPart.transform.localPosition;
			localPos.x = WidthInTiles * _tileWidth;
			RightPart.transform.localPosition = localPos;
			// The damaged right part sits 0.16 to the left of the undamaged one.
			localPos.x = (WidthInTiles * _tileWidth) + _damageRightOffset;
			RightPartDamaged.transform.localPosition = localPos;

			if (InfectionLight != null)
			{
				Vector3 localPosLight = InfectionLight.transform.localPosition;
				// bcSize was last read from Physics, so this gives half the Physics collider width
				// minus the left margin.
				localPosLight.x = bcSize.x * 0.5f - _leftOffset;
				InfectionLight.transform.localPosition = localPosLight;
			}
		}
	}
}
