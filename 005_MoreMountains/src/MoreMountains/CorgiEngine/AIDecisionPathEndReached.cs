using MoreMountains.Tools;
using Pixelplacement;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// This decision return true if an MMPath is attached to the character or a spline is set, and its end has been reached
	/// </summary>
	public class AIDecisionPathEndReached : AIDecision
	{
		protected MMPath _mmPath;
		public Spline SplinePath;

		/// <summary>
		/// On init, we grab our MMPath if we have one
		/// </summary>
		public override void Initialization()
		{
			// The component is looked up once; an MMPath added later is not seen.
			_mmPath=gameObject.GetComponent<MMPath>();
		}
        
		public override bool Decide()
		{
			return CheckPathEnd();
		}

		/// <summary>
		/// Returns true if the path end has been reached
		/// </summary>
		/// <returns></returns>
		protected bool CheckPathEnd()
		{
			// An attached MMPath takes priority and SplinePath is then ignored. With neither, this
			// returns false.
			if (_mmPath)
			{
				return _mmPath.IsEndReached();
			}
			if (SplinePath != null)
			{
				return SplinePath.IsEndReached();
			}
			return false;
		}
	}
}
