/*
 * Walks the tormentor boss horizontally toward the brain's target and switches to "SelectAttack"
 * once it is close enough. Each UpdatePosition fires the walk trigger and points CharacterFly's
 * horizontal input at the target, zeroing it inside _minimumDistance. It then checks the range
 * with an extra _distanceTolerance margin. Leaving the state clears the walk trigger and both
 * inputs.
 */
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using Pixelplacement;

public class AIActionTormentorBasicMovement : AIAction
{
    [SerializeField]
    private CharacterFly _characterFly;
    [SerializeField]
    private float _distanceTolerance = 0.2f;
    [SerializeField]
    private float _minimumDistance = 2f;

    [SerializeField]
    private Animator _animator;

    protected override void Initialization()
    {
        base.Initialization();
    }

    /// <summary>
    /// On PerformAction we walk towards the target
    /// </summary>
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            UpdatePosition();
        }

        base.PerformAction();
    }

    public void SetMinimumDistance(float minDistance)
    {
        // The value feeds both the stop check in UpdatePosition and the range check that chooses
        // an attack.
        _minimumDistance = minDistance;
    }

    protected virtual void UpdatePosition()
    {
        // The trigger is set on every run, even when there is no target and the method returns
        // right after.
        _animator.SetTrigger("WalkStart");
        Transform target = _brain.Target;

        if (target == null)
        {
            return;
        }

        _characterFly.SetVerticalMove(0);

        if (transform.position.x < target.position.x)
        {
            _characterFly.SetHorizontalMove(1);
        }
        else
        {
            _characterFly.SetHorizontalMove(-1);
        }

        if (Mathf.Abs(transform.position.x - target.position.x) < _minimumDistance)
        {
            _characterFly.SetHorizontalMove(0);
        }

        CheckPlayerInRange();
    }

    private void CheckPlayerInRange()
    {
        // The tolerance lets the attack be chosen before walking would stop. With a minimum of 2
        // and a tolerance of 0.2, a gap of 2.1 keeps walking under the check above, but the same
        // run zeroes the input here and transitions.
        if (Mathf.Abs(transform.position.x - _brain.Target.position.x) <= _minimumDistance + _distanceTolerance)
        {
            _characterFly.SetHorizontalMove(0);
            _characterFly.SetVerticalMove(0);


            _brain.TransitionToState("SelectAttack");
        }
    }

    /// <summary>
    /// On exit state we stop walking
    /// </summary>
    public override void OnExitState()
    {
        base.OnExitState();

        _animator.ResetTrigger("WalkStart");
        _characterFly.SetHorizontalMove(0);
        _characterFly.SetVerticalMove(0);
    }


}
