// Stand-in for UnityEngine.Random: a generator with Unity's ranges (int max exclusive, float max inclusive).
using System;

namespace UnityEngine
{
	public static partial class Random
	{
		static System.Random s_Generator = new System.Random();

		/// <summary>A number in [0, 1], both ends included.</summary>
		public static float value { get { return (float)(s_Generator.Next(0, 16777217) / 16777216.0); } }

		public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * value; }

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive) return s_Generator.Next(minInclusive, maxExclusive);
			if (minInclusive > maxExclusive) return maxExclusive + 1 + s_Generator.Next(0, minInclusive - maxExclusive);
			return minInclusive;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 p;
				do p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (p.sqrMagnitude > 1f);
				return p;
			}
		}
	}
}
