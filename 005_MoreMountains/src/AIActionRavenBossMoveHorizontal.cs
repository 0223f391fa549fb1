/*
 * Each call steers the flying boss horizontally to keep about _minDistanceX from the brain's
 * target. It closes in while farther away than that, backs off toward mid-map while closer, and
 * stops at the limit transform on the side it approaches. The input is reset to 0 first, so any
 * case that sets nothing leaves the boss still.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

/// <summary>
/// A ACtion that updates the position of the boss
/// </summary>
public class AIActionRavenBossMoveHorizontal : MoreMountains.Tools.AIAction
{
    /// A reference to the CharacterFly ability on the boss.
    [SerializeField] private CharacterFly _characterFly = null;
    [SerializeField] private Transform _leftMovementLimit = null;
    [SerializeField] private Transform _rightMovementLimit = null;

    [SerializeField] private float _minDistanceX = 2.5f;
    [SerializeField] private float _distanceTolerance = 0.2f;
    /// <summary>
    /// On init we call the base initialization
    /// </summary>
    protected override void Initialization()
	{
		base.Initialization();
    }

    /// <summary>
    /// On PerformAction, we move our entity
    /// </summary>
    public override void PerformAction()
	{
        if (CanPerformAction())
        {
            UpdatePosition();
        }
		base.PerformAction ();
	}

    private void UpdatePosition()
    {
        float xDist = Mathf.Abs(transform.position.x - _brain.Target.position.x);
        float yDist = Mathf.Abs(transform.position.y - _brain.Target.position.y);
        // Midpoint of the two limits. Backing away stops once the boss reaches it.
        Vector3 mapCenterPosition = (_rightMovementLimit.position + _leftMovementLimit.position) * 0.5f;

        _characterFly.SetHorizontalMove(0);

        // Boss is left of the target. Equal x falls to the else branch.
        if (transform.position.x < _brain.Target.position.x) // right
        {
            if (xDist < _minDistanceX)
            {
                // With the defaults 2.5 and 0.2: boss at x 1, target at 2 and centre at 0 give a
                // gap of 1, and 1.2 is under 2.5, so the boss moves left. At x -1 it would hold
                // instead.
                if (transform.position.x > mapCenterPosition.x && xDist + _distanceTolerance < _minDistanceX)
                {
                    _characterFly.SetHorizontalMove(-1);
                }
                else
                {
                    _characterFly.SetHorizontalMove(0);
                }
            }
            else
            {
                // Far enough away, so the boss moves toward the target unless it is already at or
                // past the right limit.
                if (transform.position.x < _rightMovementLimit.position.x)
                {
                    if (xDist + _distanceTolerance > _minDistanceX)
                    {
                        _characterFly.SetHorizontalMove(1);
                    }
                }
                else
                {
                    _characterFly.SetHorizontalMove(0);
                }
            }
        }
        else
        {
            // Mirror of the branch above with directions swapped: retreat right only while left of
            // centre, approach left only while right of the left limit.
            if (xDist < _minDistanceX)
            {
                if (transform.position.x < mapCenterPosition.x && xDist + _distanceTolerance < _minDistanceX)
                {
                    _characterFly.SetHorizontalMove(1);
                }
                else
                {
                    _characterFly.SetHorizontalMove(0);
                }
            }
            else
            {
                if (transform.position.x > _leftMovementLimit.position.x)
                {
                    if (xDist + _distanceTolerance > _minDistanceX)
                    {
                        _characterFly.SetHorizontalMove(-1);
                    }
                }
                else
                {
                    _characterFly.SetHorizontalMove(0);
                }
            }
        }
    }

    /// <summary>
    /// Zeroes both axes so the last input set here does not outlast the state.
    /// </summary>
    public override void OnExitState()
    {
        base.OnExitState();
        _characterFly.SetVerticalMove(0);
        _characterFly.SetHorizontalMove(0);
    }
}
