using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// This decision return true if an MMPath is attached to the character and its next point has been reached
	/// </summary>
	public class AIDecisionPathNextPointReached : AIDecision
	{
		protected MMPath _mmPath;

		/// <summary>
		/// On init, we grab our MMPath if we have one
		/// </summary>
		public override void Initialization()
		{
			// The component is looked up once; an MMPath added after initialization is not seen.
			_mmPath=gameObject.GetComponent<MMPath>();
		}
        
		public override bool Decide()
		{
			return CheckNextPointReached();
		}

		/// <summary>
		/// Returns true if the next point has been reached
		/// </summary>
		/// <returns></returns>
		protected bool CheckNextPointReached()
		{
			// With no MMPath on this object, this decision never becomes true.
			if (_mmPath)
			{
				return _mmPath.IsNextPointReached();
			}
			else
			{
				return false;	
			}
		}
	}
}
