using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This action forbids movement along the path
	/// </summary>
	public class AIActionMovementForbid : AIAction
	{
		protected MMPath _mmPath;

		protected override void Initialization()
		{
			_mmPath = this.gameObject.GetComponent<MMPath>();
			base.Initialization ();
		}

		public override void PerformAction()
		{
			// Called on every PerformAction, so movement is re-forbidden each call; MMPath must be
			// on this GameObject.
			_mmPath.ForbidMovement();
			base.PerformAction();
		}

		
	}
}
