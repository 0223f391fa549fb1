// Stand-in for UnityEngine.LayerMask: a bit mask of layers, with a fixed layer-name table (Unity's built-ins and the names the code uses).
namespace UnityEngine
{
	public partial struct LayerMask
	{
		static readonly string[] s_Names = BuildNames();

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		/// <summary>The layer index of a name, or -1.</summary>
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_Names.Length; i++) if (s_Names[i] != null && s_Names[i] == layerName) return i;
			return -1;
		}

		static string[] BuildNames()
		{
			string[] n = new string[32];
			n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
			n[8] = "Platforms"; n[9] = "Player"; n[10] = "WithPlayerOnly";
			return n;
		}
	}
}
