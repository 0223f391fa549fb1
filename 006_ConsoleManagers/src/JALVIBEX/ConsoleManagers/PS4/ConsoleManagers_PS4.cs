/*
 * Enums for PS4 session attribute kinds and size classes; the size members have explicit integer
 * values.
 */
using UnityEngine;
using JALVIBEX.ConsoleManagers.MPSession;

namespace JALVIBEX.ConsoleManagers.PS4
{
	public enum PS4SessionAttributeType
	{
		INT,
		STRING
	}

	public enum PS4SessionAttributeMaxSize
	{
		MAX_SIZE_12 = 2,
		MAX_SIZE_28 = 4,
		MAX_SIZE_60 = 8,
		MAX_SIZE_124 = 16,
		MAX_SIZE_252 = 32
	}
}
