/*
 * Steers the flying boss every frame so it follows the target sideways and climbs to a set height,
 * ahead of the stomp. Each call clears both move axes first, then sets them again from the current
 * positions. Horizontal movement is limited by two x markers and stops within a minimum distance
 * of the target. Vertical input only ever climbs. Leaving the state zeroes both axes so the boss
 * does not keep drifting.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionTormentorStompMovement : AIAction
{
    [SerializeField]
    private float _distanceTolerance = 0.2f;
    [SerializeField]
    private float _minimumDistance = 2f;
    [SerializeField]
    private float _heightTolerance = 0.2f;
    [SerializeField]
    private CharacterFly _characterFly = default;
    [SerializeField]
    private Transform _heightPosition = default;
    [SerializeField]
    private Transform _leftLimitPosition = default;
    [SerializeField]
    private Transform _rightLimitPosition = default;

    private float _originalSpeed;

    protected override void Initialization()
    {
        base.Initialization();
    }

    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            UpdatePosition();
        }

        base.PerformAction();
    }

    protected virtual void UpdatePosition()
    {
        var currentTarget = _brain.Target;
        if (currentTarget == null) return;

        _characterFly.SetVerticalMove(0f);
        _characterFly.SetHorizontalMove(0f);

        // The boss moves toward the target only while it is still inside the limit on that side.
        // Past the right limit it never moves further right, and past the left limit it never
        // moves further left.
        if (transform.position.x < currentTarget.position.x && transform.position.x < _rightLimitPosition.position.x)
            _characterFly.SetHorizontalMove(1f);
        else if (transform.position.x > currentTarget.position.x && transform.position.x > _leftLimitPosition.position.x)
            _characterFly.SetHorizontalMove(-1f);

        // This overrides the steering above. Example: at x 0 with the target at 1.5 and a minimum
        // of 2, the gap of 1.5 is below 2, so horizontal input is 0.
        if (Mathf.Abs(transform.position.x - currentTarget.position.x) < _minimumDistance)
            _characterFly.SetHorizontalMove(0f);

        // The boss climbs only while the height marker is more than _heightTolerance above it.
        // Nothing here moves it down.
        if (_heightPosition.position.y - transform.position.y > _heightTolerance)
            _characterFly.SetVerticalMove(1f);
        
    }
    public override void OnExitState()
    {
        base.OnExitState();
        _characterFly.SetHorizontalMove(0f);
        _characterFly.SetVerticalMove(0f);
    }
}
