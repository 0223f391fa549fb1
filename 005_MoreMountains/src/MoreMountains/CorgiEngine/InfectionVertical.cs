/*
 * Resizes a vertical infection in the editor to HeightInTiles tiles of 0.32 units, growing
 * downward from the pivot. SetSizes sizes the first child's sprite, the perspective sprite and
 * both colliders, and then places the bottom parts and the light. With HeightInTiles = 4, the
 * height is 1.28, the collider offset is -0.64, the bottom parts sit at y = -1.6 and the light at
 * y = -0.64.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class InfectionVertical : MonoBehaviour
	{
		public BoxCollider2D Physics;
		public GameObject PerspectivePart;
		public GameObject BottomPart;
		public GameObject BottomPartDamaged;
		public GameObject InfectionLight;

		[Range(2, 8)]
		public int HeightInTiles = 1;

		private const float _tileHeight = 0.32f;
		private const float _leftOffset = 0;
		private const float _rightOffset = 0;

		private GameObject _mainObject;

		protected void OnValidate()
		{
			SetSizes();
		}

		private void SetSizes()
		{
			_mainObject = transform.GetChild(0).gameObject;

			SpriteRenderer sr = _mainObject.GetComponent<SpriteRenderer>();
			Vector2 srSize = sr.size;
			srSize.y = HeightInTiles * _tileHeight;
			sr.size = srSize;
			// The perspective sprite takes the whole size vector of the main sprite, including its
			// x value.
			PerspectivePart.GetComponent<SpriteRenderer>().size = srSize;

			BoxCollider2D bc = _mainObject.GetComponent<BoxCollider2D>();
			var bcSize = bc.size;
			bcSize.y = HeightInTiles * _tileHeight;
			bc.size = bcSize;
			var offset = bc.offset;
			// A negative half-height offset makes the collider extend downward from the pivot.
			offset.y = -HeightInTiles * _tileHeight * 0.5f;
			bc.offset = offset;

			bcSize = Physics.size;
			bcSize.y = HeightInTiles * _tileHeight;
			Physics.size = bcSize;
			offset = Physics.offset;
			offset.y = -HeightInTiles * _tileHeight * 0.5f;
			Physics.offset = offset;

			// part parts
			Vector3 localPos = BottomPart.transform.localPosition;
			// The bottom parts are placed one extra tile below the end of the body. The damaged
			// part shares this position.
			localPos.y = -HeightInTiles * _tileHeight - _tileHeight;
			BottomPart.transform.localPosition = localPos;
			BottomPartDamaged.transform.localPosition = localPos;

			if (InfectionLight != null)
			{
				Vector3 localPosLight = InfectionLight.transform.localPosition;
				// Centres the light vertically on the Physics collider, whose size bcSize last
				// holds.
				localPosLight.y = -bcSize.y * 0.5f;
				InfectionLight.transform.localPosition = localPosLight;
			}
		}
	}
}
