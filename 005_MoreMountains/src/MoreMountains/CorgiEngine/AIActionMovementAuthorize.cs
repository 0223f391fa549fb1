using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This action authorizes movement along the path
	/// </summary>
	public class AIActionMovementAuthorize : AIAction
	{
		protected MMPath _mmPath;

		protected override void Initialization()
		{
			_mmPath = this.gameObject.GetComponent<MMPath>();
			base.Initialization ();
		}

		public override void PerformAction()
		{
			// Called on every PerformAction, so movement is re-authorized each call; MMPath must
			// be on this GameObject.
			_mmPath.AuthorizeMovement();
			base.PerformAction();
		}
	}
}
