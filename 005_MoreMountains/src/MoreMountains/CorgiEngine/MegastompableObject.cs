using MoreMountains.Tools;
using UnityEngine;
using MoreMountains.CorgiEngine;

/// <summary>
/// An object with this component turns itself on when the player megastomps within its trigger while it is off, disabling its door collider.
/// After the player leaves the trigger and one second has passed since it was turned on, it turns itself off again and re-enables the door collider.
/// </summary>
namespace MoreMountains.CorgiEngine
{
	public class MegastompableObject : ButtonInteractable
	{
		public Collider2D DoorCollider;

		protected bool _isInTrigger;
		protected BGCorgiController _controller;
		protected const float _timerOpen = 1f;
		protected float _timer;

		public override void Awake()
		{
			// Caches the first player's controller, so LevelManager must already hold its players
			// on Awake.
			_controller = LevelManager.Instance.Players[0].GetComponent<BGCorgiController>();
			base.Awake();
		}

		protected override void OnTriggerEnter2D(Collider2D collider)
		{
			if (!MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
			{
				return;
			}

			// Only the first player sets or clears the trigger flag.
			if (collider && collider.GetComponent<Character>() == LevelManager.Instance.Players[0])
			{
				_isInTrigger = true;
			}
		}

		protected override void OnTriggerExit2D(Collider2D collider)
		{
			if (!MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
			{
				return;
			}

			if (collider && collider.GetComponent<Character>() == LevelManager.Instance.Players[0])
			{
				_isInTrigger = false;
			}
		}

		protected override void Update()
		{
			_timer -= Time.deltaTime;
			// Turns on when megastomping inside the trigger while off. Turns off once the player
			// is outside and a second has passed since turning on.
			if (_isInTrigger && LevelManager.Instance.Players[0].MovementState.CurrentState == CharacterStates.MovementStates.Megastomping && 
				State.CurrentState == States.Off)
			{
				Invoke("TurnOn", 0.03f);
			}
			else if (_timer < 0f && !_isInTrigger && State.CurrentState == States.On)
			{
				Invoke("TurnOff", 0.03f);
			}
			base.Update();
		}

		public override void TurnOnCustomEvent()
		{
			// Restarts the one-second hold each time it opens.
			_timer = _timerOpen;
			DoorCollider.enabled = false;
		}

		public override void TurnOffCustomEvent()
		{
			DoorCollider.enabled = true;
		}
	}
}
