/*
 * Rotates the wheel about z in proportion to its x movement on each fixed step, while spinning is
 * enabled.
 */
using UnityEngine;

public class ZipLineWheel : MonoBehaviour {
    public float SpinningSpeed = 10f;

    private bool _spinningEnabled = false;
    private float _lastPosition;
    private float _currentPosition;
    private float _rotation;

    void FixedUpdate () {
        if (_spinningEnabled) {
            _currentPosition = transform.position.x;
            _rotation = _currentPosition - _lastPosition;
            _lastPosition = _currentPosition;
            // For example, a move of 0.01 to the right with speed 10 and a step of 0.02 turns the
            // wheel by -2 degrees.
            transform.Rotate (0, 0, Time.fixedDeltaTime * _rotation * -1000f * SpinningSpeed);
        }
    }

    /// <summary>
    /// Re-syncs the last position so that movement made while disabled does not cause a jump on the
    /// first step.
    /// </summary>
    public void StartSpinning () {
        _currentPosition = transform.position.x;
        _lastPosition = _currentPosition;
        EnableSpinning ();
    }

    public void StopSpinning () {
        DisableSpinning ();
    }

    public void EnableSpinning () {
        _spinningEnabled = true;
    }

    public void DisableSpinning () {
        _spinningEnabled = false;
    }
}
