/*
 * Each time the action runs and CanPerformAction allows it, it steers the fly ability up or down
 * toward the brain's target, measured from the mouth transform rather than the body, while holding
 * horizontal input at zero.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class AIActionDesertDragonArenaVerticalMovement : AIAction
{

    [SerializeField]
    private CharacterFly _characterFly;

    [SerializeField] private Transform _mouthOffset;

    private float _originalSpeed = 1.7f;

    private Vector3 _direction;
    private float _movementSpeed;

    private bool _wasStarted;
    private bool _playing;
    private bool _isEnabled;

    #region init

    protected override void Initialization()
    {
        base.Initialization();
    }


    #endregion

    #region State Logic
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            UpdatePosition();
        }

        base.PerformAction();
    }




    #endregion 

    private void UpdatePosition()
    {
        // With x fixed at 1, normalizing keeps y between -1 and 1 and shrinks it as the gap
        // closes. For example, a target 1 unit above the mouth gives (1,1), normalized to a y of
        // about 0.707. A gap of 0 gives a y of 0, so the dragon stops moving vertically.
        _direction = new Vector3(1, _brain.Target.position.y - _mouthOffset.position.y, 0).normalized;
        _characterFly.SetHorizontalMove(0);
        _characterFly.SetVerticalMove(_direction.y);


    }


    public override void OnExitState()
    {
        base.OnExitState();


    }
}
