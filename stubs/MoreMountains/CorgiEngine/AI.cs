// Stand-in for Corgi Engine AI components (game's modified kit): AIWalk, AIFollow, AIShootOnSight and the actions
// AIActionPatrolWithinBounds and AIActionFlyPatrol, driving the character's abilities as Corgi does.
using MoreMountains.Tools;
using Pixelplacement;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// walks in one direction and turns at walls (patrol), or walks toward a target in sight
	public class AIWalk : MonoBehaviour
	{
		public enum WalkBehaviours { Patrol, MoveOnSight }

		public WalkBehaviours WalkBehaviour = WalkBehaviours.Patrol;
		public bool ChangeDirectionOnWall = true;
		public float ViewDistance = 10f;
		public LayerMask MoveOnSightLayer;
		public float StopDistance = 1f;

		protected CorgiController _controller;
		protected BGCharacter _character;
		protected CharacterHorizontalMovement _characterHorizontalMovement;
		protected Vector2 _direction;

		protected virtual void Start()
		{
			Initialization();
		}

		protected virtual void Initialization()
		{
			_controller = GetComponent<CorgiController>();
			_character = GetComponent<BGCharacter>();
			_characterHorizontalMovement = GetComponent<CharacterHorizontalMovement>();
			if (_direction == Vector2.zero && _character != null)
			{
				_direction = _character.IsFacingRight ? Vector2.right : Vector2.left;
			}
		}

		protected virtual void Update()
		{
			if (_character == null || _characterHorizontalMovement == null || _character.ConditionState == null) { return; }
			if (_character.ConditionState.CurrentState == CharacterStates.CharacterConditions.Dead
				|| _character.ConditionState.CurrentState == CharacterStates.CharacterConditions.Frozen) { return; }
			// Corgi's AIWalk can also turn back at ledges (AvoidFalling) before checking for a
			// target; this stub has no hole check, so a patrolling character here turns only at
			// walls and will walk off edges.
			CheckForWalls();
			CheckForTarget();
			_characterHorizontalMovement.SetHorizontalMove(_direction.x);
		}

		protected virtual void CheckForWalls()
		{
			if (!ChangeDirectionOnWall || _controller == null || _controller.State == null) { return; }
			if ((_direction.x < 0 && _controller.State.IsCollidingLeft) || (_direction.x > 0 && _controller.State.IsCollidingRight))
			{
				ChangeDirection();
			}
		}

		/// with MoveOnSight, walks toward a target seen on either side and stops close to it
		protected virtual void CheckForTarget()
		{
			if (WalkBehaviour != WalkBehaviours.MoveOnSight) { return; }
			RaycastHit2D hitRight = Physics2D.Raycast(transform.position, Vector2.right, ViewDistance, MoveOnSightLayer);
			RaycastHit2D hitLeft = Physics2D.Raycast(transform.position, Vector2.left, ViewDistance, MoveOnSightLayer);
			if (hitRight.collider != null) { _direction = hitRight.distance > StopDistance ? Vector2.right : Vector2.zero; }
			else if (hitLeft.collider != null) { _direction = hitLeft.distance > StopDistance ? Vector2.left : Vector2.zero; }
			else { _direction = Vector2.zero; }
		}

		public virtual void ChangeDirection()
		{
			_direction = -_direction;
		}

		public virtual void SetDirectionToRight()
		{
			_direction = Vector2.right;
		}

		public virtual void SetDirectionToLeft()
		{
			_direction = Vector2.left;
		}
	}

	/// follows the first player: runs when far, walks when near, stops when close, jumps at walls
	public class AIFollow : MonoBehaviour
	{
		public bool AgentFollowsPlayer { get; set; }
		public float RunDistance = 10f;
		public float StopDistance = 1f;

		protected Transform _target;
		protected CorgiController _controller;
		protected CharacterHorizontalMovement _characterHorizontalMovement;
		protected CharacterRun _characterRun;
		protected CharacterJump _jump;
		protected float _speed;
		protected float _direction;

		protected virtual void Start()
		{
			_controller = GetComponent<CorgiController>();
			_characterHorizontalMovement = GetComponent<CharacterHorizontalMovement>();
			_characterRun = GetComponent<CharacterRun>();
			_jump = GetComponent<CharacterJump>();
			if (LevelManager.Instance != null && LevelManager.Instance.Players != null && LevelManager.Instance.Players.Count > 0)
			{
				_target = LevelManager.Instance.Players[0].transform;
			}
			AgentFollowsPlayer = true;
		}

		protected virtual void Update()
		{
			if (!AgentFollowsPlayer || _target == null || _controller == null || _characterHorizontalMovement == null) { return; }
			float distance = Mathf.Abs(_target.position.x - transform.position.x);
			_direction = _target.position.x > transform.position.x ? 1f : -1f;
			if (_characterRun != null)
			{
				if (distance > RunDistance) { _characterRun.RunStart(); }
				else { _characterRun.RunStop(); }
			}
			if (distance > StopDistance) { _speed = 1f; }
			else { _speed = 0f; }
			_characterHorizontalMovement.SetHorizontalMove(_speed * _direction);
			if (_jump != null && (_controller.State.IsCollidingRight || _controller.State.IsCollidingLeft)) { _jump.JumpStart(); }
		}
	}

	/// shoots while a target is in front of the character
	public class AIShootOnSight : MonoBehaviour
	{
		public float ShootDistance = 10f;
		public Vector2 RaycastOriginOffset = Vector2.zero;
		public LayerMask TargetLayerMask;

		protected Vector2 _direction;
		protected Character _character;
		protected CharacterHandleWeapon _characterShoot;
		protected Vector2 _raycastOrigin;
		protected RaycastHit2D _raycast;

		protected virtual void Start()
		{
			_character = GetComponent<Character>();
			_characterShoot = GetComponent<CharacterHandleWeapon>();
		}

		protected virtual void Update()
		{
			if (_character == null || _characterShoot == null) { return; }
			_direction = _character.IsFacingRight ? Vector2.right : Vector2.left;
			_raycastOrigin.x = _character.IsFacingRight ? transform.position.x + RaycastOriginOffset.x : transform.position.x - RaycastOriginOffset.x;
			_raycastOrigin.y = transform.position.y + RaycastOriginOffset.y;
			_raycast = Physics2D.Raycast(_raycastOrigin, _direction, ShootDistance, TargetLayerMask);
			if (_raycast.collider != null) { _characterShoot.ShootStart(); }
			else { _characterShoot.ShootStop(); }
		}
	}

	/// patrols, turning at walls and at the given distances left and right of where it started
	public class AIActionPatrolWithinBounds : AIAction
	{
		public float MinDistanceFromOrigin = 5f;
		public float MaxDistanceFromOrigin = 5f;

		protected Character _character;
		protected CorgiController _controller;
		protected CharacterHorizontalMovement _characterHorizontalMovement;
		protected Vector2 _direction;
		protected Vector3 _origin;

		protected override void Initialization()
		{
			_character = GetComponentInParent<Character>();
			_controller = GetComponentInParent<CorgiController>();
			_characterHorizontalMovement = GetComponentInParent<CharacterHorizontalMovement>();
			_origin = transform.position;
			_direction = _character == null || _character.IsFacingRight ? Vector2.right : Vector2.left;
		}

		public override void PerformAction()
		{
			if (_characterHorizontalMovement == null) { return; }
			float offset = transform.position.x - _origin.x;
			if ((_direction.x > 0 && (offset >= MaxDistanceFromOrigin || (_controller != null && _controller.State.IsCollidingRight)))
				|| (_direction.x < 0 && (offset <= -MinDistanceFromOrigin || (_controller != null && _controller.State.IsCollidingLeft))))
			{
				_direction = -_direction;
			}
			_characterHorizontalMovement.SetHorizontalMove(_direction.x);
		}

		public override void OnExitState()
		{
			base.OnExitState();
			if (_characterHorizontalMovement != null) { _characterHorizontalMovement.SetHorizontalMove(0f); }
		}
	}

	/// flies back and forth through CharacterFly, turning at walls; the spline the game assigns is kept
	public class AIActionFlyPatrol : AIAction
	{
		public Spline SplinePath;

		protected CharacterFly _characterFly;
		protected CorgiController _controller;
		protected Character _character;
		protected float _direction = 1f;

		protected override void Initialization()
		{
			_characterFly = GetComponentInParent<CharacterFly>();
			_controller = GetComponentInParent<CorgiController>();
			_character = GetComponentInParent<Character>();
			if (_character != null) { _direction = _character.IsFacingRight ? 1f : -1f; }
		}

		public override void PerformAction()
		{
			if (_characterFly == null) { return; }
			if (_controller != null && ((_direction > 0 && _controller.State.IsCollidingRight) || (_direction < 0 && _controller.State.IsCollidingLeft)))
			{
				_direction = -_direction;
			}
			_characterFly.SetHorizontalMove(_direction);
		}

		public override void OnExitState()
		{
			base.OnExitState();
			if (_characterFly != null) { _characterFly.SetHorizontalMove(0f); }
		}
	}
}
