/*
 * Keeps a four-state machine for a block tied to a BGPathMovement. Start creates the machine in
 * On. BlockFall allows the path movement and switches to Falling, but only from On. OnEnable and
 * OnDisable reset the timer, the state and the path once Start has run, and the other setters only
 * change the state.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine

{
	public class MovingBlockHorizontal : MonoBehaviour
	{
		/// the various states the block can be in
		public enum States
		{
			Falling,
			On,
			Pulling,
			Down
		}
		[Space(10)]
		[ReadOnly]
		public string State;
		/// the current state
		public MMStateMachine<States> ObjectState;
		protected float _timer;
		// Private Variables
		protected SpriteRenderer _spriteRenderer;
		protected BGPathMovement _pathMovement;
		private bool _isStarted;
	            
		protected void Start()
		{
			_spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			_pathMovement = gameObject.GetComponent<BGPathMovement>();

			ObjectState = new MMStateMachine<States>(gameObject, false);
			SetStateOn();

			_isStarted = true;
		}

		protected void Initialize()
		{
			// Skipped until Start has run, because on the first OnEnable the state machine and the
			// path movement do not exist yet.
			if (_isStarted)
			{
				_timer = 0;
				SetStateOn();
				_pathMovement.Restart();
			}
		}

		public void BlockFall()
		{
			// Calls in any other state are ignored, so a block starts falling only once per reset.
			if (ObjectState.CurrentState == States.On)
			{
				_pathMovement.AuthorizeMovement();
				SetStateFalling();
			}
		}

		protected void FixedUpdate()
		{
			if (!_isStarted) return;
		}

		protected void OnEnable()
		{
			Initialize();
		}

		protected void OnDisable()
		{
			Initialize();
		}

		public void SetStateFalling()
		{
			ObjectState.ChangeState(States.Falling);
		}
		
		public void SetStatePulling()
		{
			ObjectState.ChangeState(States.Pulling);
		}
		
		public void SetStateOn()
		{
			ObjectState.ChangeState(States.On);
		}
		
		public void SetStateDown()
		{
			ObjectState.ChangeState(States.Down);
		}

	}
}
