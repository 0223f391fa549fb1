/*
 * Decides whether the touching collider, or its parent, is a player-type BGCharacter whose
 * BGHealth is below maximum. Pick then adds HealthToGive. The health component is looked up once
 * and kept in _characterHealth for every later check.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	// restores health to the player character, only when its health is not already full
	public class LifePickup : PickableItem
	{
		public int HealthToGive;
		protected BGHealth _characterHealth;
		protected GameObject _mainObject;

		protected override void Pick()
		{
			if (_characterHealth == null)
			{
				return;
			}
			// Checks for full health again at pick time, because health can change after
			// CheckIfPickable has run.
			if (_characterHealth.CurrentHealth == _characterHealth.MaximumHealth)
			{
				return;
			}

			_characterHealth.GetHealth(HealthToGive, gameObject);
		}

		protected override bool CheckIfPickable()
		{
			_mainObject = _collider.gameObject;
			_character = _collider.GetComponent<BGCharacter>();
			// Falls back to the collider's parent, and uses the parent as the object that holds
			// the health component.
			if (_character == null && _collider.transform.parent != null)
			{
				_character = _collider.transform.parent.GetComponent<BGCharacter>();
				if(_character != null)
				{
					_mainObject = _collider.transform.parent.gameObject;
				}
			}

			if (_character == null)
			{
				return false;
			}
			if (_character.CharacterType != Character.CharacterTypes.Player)
			{
				return false;
			}

			// The cached health is reused even if a different character touches the pickup later.
			if (_characterHealth == null)
			{
				_characterHealth = _mainObject.GetComponent<BGHealth>();
			}

			if (_characterHealth == null || _characterHealth.CurrentHealth == _characterHealth.MaximumHealth)
			{
				return false;
			}

			return true;
		}
	}
}
