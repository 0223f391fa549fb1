/*
 * Keeps a flying character at a vertical gap from the brain's target by setting CharacterFly's
 * vertical input each time the action runs. The input starts as a step toward the target's height.
 * It is then overridden to upward when the gap is under _minDistanceY, or to zero inside a band
 * just past it. SetVerticalDistance and GetVerticalDistance let other code change and read that
 * gap.
 */
using Pixelplacement;
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class AiActionRavenBossMoveVertical : AIAction
{
    [SerializeField]
    private CharacterFly _characterFly;
    [SerializeField]
    private float _minDistanceY = 2.5f;
    [SerializeField]
    private float _distanceTolerance = 0.1f;

    protected override void Initialization()
    {
        base.Initialization();
    }

    /// <summary>
    /// On PerformAction we move vertically relative to the target
    /// </summary>
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            UpdatePosition();
        }

        base.PerformAction();
    }

    public void SetVerticalDistance(float distance)
    {
        _minDistanceY = distance;
    }

    public float GetVerticalDistance()
    {
        return _minDistanceY;
    }

    private void UpdatePosition()
    {
        // The target is read without a null check, so the brain must have a target while this
        // state runs.
        if (transform.position.y < _brain.Target.position.y)
        {
            _characterFly.SetVerticalMove(1);
        }
        else
        {
            _characterFly.SetVerticalMove(-1);
        }

        // With a gap of 2.5 and a tolerance of 0.1: a height difference of 1 moves up, 2.55 stops,
        // and 4 keeps the move toward the target from above.
        if (Mathf.Abs(transform.position.y - _brain.Target.position.y) < _minDistanceY)
        {
            _characterFly.SetVerticalMove(1);
        }
        else if (Mathf.Abs(transform.position.y - _brain.Target.position.y) - _distanceTolerance < _minDistanceY)
        {
            _characterFly.SetVerticalMove(0);
        }
    }

    /// <summary>
    /// On exit state we stop the vertical movement
    /// </summary>
    public override void OnExitState()
    {
        base.OnExitState();
        _characterFly.SetVerticalMove(0);
    }


}
