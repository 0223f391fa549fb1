using UnityEngine;

namespace MoreMountains.CorgiEngine
{	 
	/// <summary>
	/// Add this ability to a character and it'll be able to stomp on stuff below it
	/// </summary>
	public class BGCharacterStomp : CharacterAbility
	{
		public GameObject StompHitbox;

		protected Collider2D _collider;
		
		/// <summary>
		/// On init, we grab the stomp hitbox's collider
		/// </summary>
		protected override void Initialization()
		{
			base.Initialization();
			_collider = StompHitbox.GetComponent<BoxCollider2D>();
		}

		/// <summary>
		/// At each frame
		/// </summary>
		public override void ProcessAbility()
		{
			base.ProcessAbility();
			SetStompHitbox();
		}

		private void SetStompHitbox()
        {
			if (StompHitbox != null)
            {
				// The hitbox is live only while Falling. Every other state, Jumping included,
				// turns both the collider and the object off.
				if (_movement.CurrentState == CharacterStates.MovementStates.Falling) 
				{	
					_collider.enabled = true;
					StompHitbox.SetActive(true);
				} else {
					_collider.enabled = false;
					StompHitbox.SetActive(false);
				}
			}	
        }
	}
}
