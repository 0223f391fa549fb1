// Stand-in for MoreMountains Tools' MMMaths (the helpers the project calls).
using UnityEngine;

namespace MoreMountains.Tools
{
	public static class MMMaths
	{
		/// <summary>Moves from toward to by at most shift.</summary>
		public static float Approach(float from, float to, float shift)
		{
			if (from < to)
			{
				return Mathf.Min(from + shift, to);
			}
			return Mathf.Max(from - shift, to);
		}

		/// <summary>A random whole number from 1 to numberOfSides.</summary>
		public static int RollADice(int numberOfSides)
		{
			return Random.Range(1, numberOfSides + 1);
		}

		/// <summary>Rotates a vector by angle degrees (counter-clockwise).</summary>
		public static Vector2 RotateVector2(Vector2 vector, float angle)
		{
			if (angle == 0)
			{
				return vector;
			}
			float sinus = Mathf.Sin(angle * Mathf.Deg2Rad);
			float cosinus = Mathf.Cos(angle * Mathf.Deg2Rad);
			return new Vector2(cosinus * vector.x - sinus * vector.y, sinus * vector.x + cosinus * vector.y);
		}

		/// <summary>The value of possibleValues closest to value (the first one on a tie).</summary>
		public static float RoundToClosest(float value, float[] possibleValues)
		{
			if (possibleValues == null || possibleValues.Length == 0)
			{
				return 0f;
			}
			float closestValue = possibleValues[0];
			foreach (float possibleValue in possibleValues)
			{
				if (Mathf.Abs(closestValue - value) > Mathf.Abs(possibleValue - value))
				{
					closestValue = possibleValue;
				}
			}
			return closestValue;
		}
	}
}
