/*
 * Drives the character toward its target while the AI brain is in this state. The character always
 * moves rightward and tilts up or down toward the target's height. It speeds up when far from the
 * target horizontally, and opens its mouth, roars and shakes the camera when close. Initialization
 * caches components plus the spawn position, scale and facing, and the health component's revive
 * event restores them. Each PerformAction recomputes direction in UpdatePosition and speed in
 * Chase, then feeds both to the CharacterFly ability; OnExitState zeroes its inputs.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Rewired;
using Com.LuisPedroFonseca.ProCamera2D;

public class AIActionDesertDragonChase : AIAction
{  
    [SerializeField] float _movementSpeed = 1.7f;
    [Header("Settings")]
    [SerializeField] float _distanceSpeedMultiplier;
    [SerializeField] float _minDistanceForMultiplier;
    [SerializeField] float _proximityShakeDistance;
    [SerializeField] float yOffset;
    private float _directionMovement = 1f;
    private float _smoothFollow = .75f;
    private float _originalSpeed = 1.7f;

    [SerializeField] AIDesertDragonChase _AIDesertDragonChase;
    [SerializeField] Transform _mouthOffset;

    [SerializeField] Animator _animator;

    [Header("Sounds")]
    [SerializeField] string _roarSoundName;

    private BGCharacter _character;
    private CharacterFly _characterFly;
    private BGHealth _health;
    private Vector2 _direction;
    private Vector2 _startPosition;
    private Vector2 _initialDirection;
    private Vector3 _initialScale;

    private float _distanceToTarget;
    private Vector3 _initialPosition;
    private float _waiting;
    private float _timerChangeDirection;
    private bool _mouthOpen;

    protected override void Initialization()
    {
        // Component lookups run once here; Chase and OnRevive assume these are found on the same
        // GameObject.
        _character = this.gameObject.GetComponent<BGCharacter>();
        _characterFly = this.gameObject.GetComponent<CharacterFly>();
        _health = this.gameObject.GetComponent<BGHealth>();
        // Spawn position and scale are what OnRevive puts back.
        _startPosition = this.transform.position;
        _direction = _character.IsFacingRight ? Vector2.right : Vector2.left;
        _initialPosition = transform.position;
        _initialDirection = _direction;
        _initialScale = this.transform.localScale;
        // Keeps the inspector speed so Chase can recompute speed from it each frame instead of
        // multiplying an already boosted value.
        _originalSpeed = _movementSpeed;
        base.Initialization();
    }

    public override void PerformAction()
    {
        base.PerformAction();

        if (CanPerformAction())
        {
            Chase();
        }
    }   

    private void Chase()
    {
        UpdatePosition();
        _animator.SetFloat("IdleAnimationSpeed", 1f);
        // Only horizontal distance counts; with speed 1.7, multiplier 2 and a gap above the
        // minimum, fly speed becomes 3.4.
        if (Mathf.Abs(_brain.gameObject.transform.position.x - _brain.Target.position.x) > _minDistanceForMultiplier)
        {
            _movementSpeed = _originalSpeed * _distanceSpeedMultiplier;
            
        }
        else
        {
            // Proximity is only tested when the boost is off, i.e. the horizontal gap is at most
            // _minDistanceForMultiplier.
            if (Mathf.Abs(gameObject.transform.position.x - _brain.Target.position.x) < _proximityShakeDistance)
            {
                // The flag makes the OpenMouth trigger and roar fire once per approach, while the
                // shake below repeats every frame inside the range.
                if (!_mouthOpen)
                {
                    _mouthOpen = true;
                    _animator.SetTrigger("OpenMouth");
                    MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance.PlaySound(_roarSoundName, this.gameObject);     
                }
                
                ProCamera2DShake.Instance.Shake(_AIDesertDragonChase.CameraShakeProximityPreset);
            }
            else if(_mouthOpen)
            {
                _mouthOpen = false;
                _animator.SetTrigger("CloseMouth");
            }
            
            _movementSpeed = _originalSpeed;
            
            
        }
        // Speed is set before the move inputs so this frame's movement uses the chosen speed.
        _characterFly.FlySpeed = _movementSpeed;
        _characterFly.SetHorizontalMove(_direction.x);
        _characterFly.SetVerticalMove(_direction.y);
        
        
        _AIDesertDragonChase.UpdateBlobs();
       
    }

    public override void OnExitState()
    {
        base.OnExitState();
        // Zeroed inputs stop the fly ability from carrying the last direction into the next state.
        _characterFly.SetHorizontalMove(0);
        _characterFly.SetVerticalMove(0);
    }

    private void UpdatePosition()
    {
        // X is fixed at 1 and Y is the vertical gap from the mouth anchor to the target, then
        // normalized: a gap of 0 gives (1, 0), a gap of 1 gives about (0.71, 0.71).
        _direction = new Vector3(1f, (_brain.Target.position.y - _mouthOffset.position.y), 0).normalized;
        _characterFly.SetHorizontalMove(_direction.x);
        _characterFly.SetVerticalMove(_direction.y);
    }

    /// <summary>
    /// Restores spawn scale and position; direction is taken from the current facing, not the
    /// stored initial direction.
    /// </summary>
    protected virtual void OnRevive()
    {
        _direction = _character.IsFacingRight ? Vector2.right : Vector2.left;
        this.transform.localScale = _initialScale;
        this.transform.position = _startPosition;
    }  

    protected virtual void OnEnable()
	{
        // Looks up health here too, because the revive subscription needs it whether or not
        // Initialization has run yet.
        if (_health == null)
        {
            _health = this.gameObject.GetComponent<BGHealth>();
        }
        
        if (_health!=null)
		{
			_health.OnRevive += OnRevive;
		}		
	}

	protected virtual void OnDisable()
	{
        if (_health != null)
        {
            // Unsubscribing mirrors OnEnable so a disabled object is not repositioned on revive.
            _health.OnRevive -= OnRevive;
        }            
	}

   
}
