using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// The Skomey enemy, which uses the patrol behaviour as it is
	/// </summary>
	public class BGAISkomey : BGAIPatrol
	{
    }
}
