/*
 * Resizes a test tube in the editor from Height, in 0.32-unit steps, and places its top and
 * platform to match.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class LaboratoryTestTube : MonoBehaviour
	{
		public SpriteRenderer Tube;
		public Transform TubeTop;
		public Transform Platform;
		public SpriteRenderer TubeReflection;
		public SpriteRenderer Fluid;

		[Range(2, 10)]
		public int Height = 3;

		private void OnValidate()
		{
			SetSize();
		}

		private void SetSize()
		{
			Vector2 tubeSize = Tube.size;
			// With Height = 3, the tube is 1.89 tall, the top sits at 1.6, the reflection and
			// fluid are 0.93 tall, and the platform sits at 1.265.
			tubeSize.y = Height * 0.32f + 0.93f;
			Tube.size = tubeSize;

			TubeTop.localPosition = new Vector3(0, Height * 0.32f + 0.64f, 0);

			Vector2 tubeReflectionSize = TubeReflection.size;
			tubeReflectionSize.y = Height * 0.32f - 0.03f;

			TubeReflection.size = tubeReflectionSize;
			Fluid.size = tubeReflectionSize;

			Platform.localPosition = new Vector3(0, Height * 0.32f + 0.32f - 0.015f, 0);
		}
	}
}
