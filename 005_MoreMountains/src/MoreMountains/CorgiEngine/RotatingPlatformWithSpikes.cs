/*
 * Spins a hazard platform half a turn about Z each time its hazard state enters Active or
 * AfterActivation. FixedUpdate rotates only while in one of those two states, and both state
 * setters zero the accumulated angle so the next half turn can start.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine {
public class RotatingPlatformWithSpikes : HazardBasic {
    [Space(10)][Header("Rotating Platform With Spikes Object")]
    /// Rotating platform rotation speed (The higher, the faster)
    public float RotationSpeed = 1f;

    protected Transform _transform;
    protected float _angle;

    public override void Start() {
        base.Start();
        _transform = this.gameObject.transform;
        // Starts from the identity rotation so each half turn is counted from a known pose.
        _transform.localRotation = Quaternion.identity;
        _angle = 0f;
    }

    public override void FixedUpdate() {
        base.FixedUpdate();

        switch (HazardState.CurrentState) {
            case HazardBasic.HazardStates.Active:
                RotatePlatform();
                break;

            case HazardBasic.HazardStates.AfterActivation:
                RotatePlatform();
                break;
        }
    }

    /// <summary>
    /// Sets the spikes to active
    /// </summary>
    public override void SetActive() {
        base.SetActive();
        _angle = 0f;
    }

    /// <summary>
    /// Sets the spikes to "after activation"
    /// </summary>
    public override void SetAfterActivation() {
        base.SetAfterActivation();
        _angle = 0f;
    }

    /// <summary>
    /// Rotates the platform
    /// </summary>
    protected void RotatePlatform() {
        float maxAngle = 180f;

        // Turns by RotationSpeed degrees per physics step until 180 degrees have been added since
        // the last reset; at a speed of 7, after 175 degrees the last step is clipped to 5.
        if (_angle < maxAngle) {
            // calculate angle
            float angle = RotationSpeed;
            if (_angle + angle > maxAngle)
                angle = maxAngle - _angle;

            // rotate
            _transform.Rotate(0, 0, angle);
            _angle += angle;
        }
    }
}
}
