using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// An action that will set the enemy's target as a random place in the Places array
	/// </summary>
	public class AIActionSelectRandomPlace : AIAction
	{
		/// where the AI can choose to go
		public Transform[] Places;

	    protected BGCharacter _character;

		protected override void Initialization()
		{
            _character = this.gameObject.GetComponent<BGCharacter>();
			base.Initialization ();
		}

        /// <summary>
        /// On perform action, we choose a random place for the AI to move to
        /// </summary>
		public override void PerformAction()
		{
			// A null or empty array leaves the current target unchanged.
			if ((Places!=null) && (Places.Length>0)) 
			{
				var newPlaceId = Places[Random.Range(0,Places.Length)];
				// Redraws until the pick differs from the current target; with a single place the
				// loop is skipped.
				while (Places.Length > 1 && _brain.Target != null && newPlaceId == _brain.Target)
				{
					newPlaceId = Places[Random.Range(0,Places.Length)];
				}
                _brain.Target = newPlaceId;
            }

            base.PerformAction();
		}

		public override void OnExitState()
		{
			base.OnExitState ();
			
		}
	}
}
