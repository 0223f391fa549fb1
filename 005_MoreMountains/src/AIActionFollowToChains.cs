/*
 * Climbs a flying character up to a fixed height marker, then hands control to the "RamOnChains"
 * brain state. Each PerformAction that passes CanPerformAction runs UpdatePosition, which steers
 * the referenced CharacterFly upward until the character is within the height tolerance of the
 * marker. Leaving the state zeroes both movement axes.
 */
using DG.Tweening;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Pixelplacement;
using MoreMountains.Tools;

public class AIActionFollowToChains : AIAction
{
    [SerializeField]
    private CharacterFly _characterFly;
    [SerializeField]
    private float _distanceTolerance = 0.2f;
    [SerializeField]
    private float _minimumDistance = 2f;
    [SerializeField]
    private float _heightTolerance = 0.2f;

    [SerializeField]
    private Transform _heightPosition;
    [SerializeField]
    private Transform _leftLimitPosition;
    [SerializeField]
    private Transform _rightLimitPosition;

    private float _originalSpeed;

    protected override void Initialization()
    {
        base.Initialization();
    }

    /// <summary>
    /// On PerformAction we fly up to the chains
    /// </summary>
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
        Transform target = _brain.Target;

        if (target == null)
        {
            return;
        }

        // Vertical input is cleared every run, so it stays at zero unless the height check below
        // sets it again.
        _characterFly.SetVerticalMove(0);

        // Only height is compared. With the marker at y=5 and the character at y=4.9 the gap is
        // 0.1, not above the 0.2 tolerance, so the character counts as arrived. A character above
        // the marker gives a negative gap and also transitions.
        if (_heightPosition.position.y - transform.position.y > _heightTolerance)
        {
            _characterFly.SetVerticalMove(1);
        }
        else
        {
            _brain.TransitionToState("RamOnChains");

            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound("tormentor_fly_stop", gameObject);
            }
        }
    }

    /// <summary>
    /// On exit state we stop all movement
    /// </summary>
    public override void OnExitState()
    {
        base.OnExitState();

        _characterFly.SetHorizontalMove(0);
        _characterFly.SetVerticalMove(0);
    }


}
