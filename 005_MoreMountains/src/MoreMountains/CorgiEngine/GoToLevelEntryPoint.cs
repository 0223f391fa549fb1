using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Add this component to a trigger collider to change scene when the character activates it.
	/// </summary>
	public class GoToLevelEntryPoint : FinishLevel
	{
		[Header("Points of Entry")]
		/// the index of the point to which the player should spawn. 
		/// Point 0-1 would be for the left entrance, 2-3 would be for the right entrance
		[Space(10f)]
		public int PointOfEntryIndex;
		/// the direction the player should be facing
		public Character.FacingDirections FacingDirection;

		/// <summary>
		/// Goes to the next level
		/// </summary>
		public override void GoToNextLevel()
		{
			// As shown, this only forwards to FinishLevel. Subclasses can override it to add
			// entry-point handling.
			base.GoToNextLevel();
		}
	}
}
