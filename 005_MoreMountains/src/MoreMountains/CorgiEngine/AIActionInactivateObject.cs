using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// An action to set an object inactive
	/// </summary>
	public class AIActionInactivateObject : AIAction
	{
		/// the object to deactivate
		public GameObject ObjectToActivate;
		
		/// <summary>
		/// On PerformAction we deactivate our object if it is active
		/// </summary>
		public override void PerformAction()
		{
			// Null is tolerated and an already inactive object is left alone, so repeated calls
			// change nothing.
			if ((ObjectToActivate!=null) && (ObjectToActivate.activeSelf))
			{
				ObjectToActivate.SetActive(false);
			}

			base.PerformAction();
		}
	}
}
