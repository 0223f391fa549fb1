using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Tell an AI character to activate an object
	/// </summary>
	public class AIActionActivateObject : AIAction
	{
		public GameObject ObjectToActivate;

		/// <summary>
		/// On PerformAction we activate our object if it's inactive
		/// </summary>
		public override void PerformAction()
		{
			// A missing object is skipped, and an object that is already active is left untouched.
			if ((ObjectToActivate != null) && (!ObjectToActivate.activeSelf))
			{
				ObjectToActivate.SetActive(true);
			}
			base.PerformAction();
		}
	}
}
