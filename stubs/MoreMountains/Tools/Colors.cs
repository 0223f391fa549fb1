// Stand-in for MoreMountains Tools' Colors palette (the colours the project reads).
using UnityEngine;

namespace MoreMountains.Tools
{
	public static class Colors
	{
		public static readonly Color Blue = new Color(0f, 0f, 1f, 1f);
		public static readonly Color Gold = new Color(1f, 0.843f, 0f, 1f);
		public static readonly Color Green = new Color(0f, 0.502f, 0f, 1f);
		public static readonly Color Red = new Color(1f, 0f, 0f, 1f);
		public static readonly Color White = new Color(1f, 1f, 1f, 1f);
		public static readonly Color Yellow = new Color(1f, 1f, 0f, 1f);
		public static readonly Color YellowGreen = new Color(0.604f, 0.804f, 0.196f, 1f);
	}
}
