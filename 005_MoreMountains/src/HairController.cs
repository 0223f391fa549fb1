/*
 * Moves a character's separate hair object to follow the character's movement state, switching
 * between a "past" and a "future" hair object and tuning their SpringBone stiffness and drag.
 * Initialise picks the hair object and its base offsets. ChangeState reads the current movement
 * state, shows or hides the hair and calls ResetHairPosition, which loads per-state offsets, frame
 * tables and bone settings into shared _current* fields. FixedUpdate reads those fields each
 * physics step to set the hair's local position: a lerp while standing up from a crouch, fixed
 * frame tables for swimming, walking and pushing, or a ping-pong wave otherwise. Initialise must
 * run before FixedUpdate or ChangeState, since both dereference _currentHair.
 */
using System;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityChan;
using UnityEngine;

/// <summary>
/// Expects BGCharacter, BGCharacterJump and Animator on the same GameObject. The Animator is
/// null-checked before use, but BGCharacter is not.
/// </summary>
public class HairController : MonoBehaviour
{
    /// <summary>
    /// Offsets are local positions. A Displacement value is the amplitude added to an offset to
    /// give the far end of the idle wave. The crouching value replaces the vertical offset, while
    /// the SwimmingIdle value is added to it.
    /// </summary>
    [HeaderAttribute("Yui Past Hair")]
    public float PastYuiHorizontalOffset = -0.08f;
    public float PastYuiVerticalOffset = 0.06f;
    public float PastYuiHorizontalDisplacement = 0.010f;
    public float PastYuiVerticalDisplacement = 0.010f;
    public float PastYuiSpeedOfHairWaving = 2.0f;
    public float PastYuiCroacingVerticalOffset = -0.04f;
    public float PastYuiSwimmingIdleVerticalOffset = 0.01f;

    /// <summary>
    /// Same meaning as the past group; these values are used when Initialise is called with
    /// isFuture true.
    /// </summary>
    [HeaderAttribute("Yui Future Hair")]
    public float FutureYuiHorizontalOffset = -0.04f;
    public float FutureYuiVerticalOffset = 0.06f;
    public float FutureYuiHorizontalDisplacement = 0.010f;
    public float FutureYuiVerticalDisplacement = 0.010f;
    public float FutureYuiSpeedOfHairWaving = 2.0f;
    public float FutureYuiCroacingVerticalOffset = -0.035f;
    public float FutureYuiSwimmingIdleVerticalOffset = 0.01f;

    public GameObject YuiPastHair;
    public GameObject YuiFutureHair;
    public Vector2 PastYuiPushingOffset;
    public Vector2 FutureYuiPushingOffset;

    /// <summary>
    /// Written only by DisableHair and EnableHair. True means the current hair object is inactive,
    /// and FixedUpdate then skips the idle wave.
    /// </summary>
    [ReadOnly]
    protected bool IsHairDisabled;
    private GameObject _currentHair;
    /// <summary>
    /// Working values written by Initialise and the Set*HairPosition methods and read by
    /// FixedUpdate. An offset is the lerp start, and a displacement is the absolute lerp end
    /// (offset plus amplitude), not the amplitude alone.
    /// </summary>
    protected float _currentHorizontalOffset = 0.010f;
    protected float _currentVerticalOffset = 0.010f;
    protected float _currentHorizontalDisplacement = 0.010f;
    protected float _currentVerticalDisplacement = 0.010f;
    protected float _currentSpeedOfHairWaving = 2.0f;

    /// <summary>
    /// Frame tables of hair local x/y positions, picked by facing when a state is entered.
    /// FixedUpdate reads indices 0 to 11 of a swimming table and 0 to 9 of a walking or pushing
    /// table, so each table needs at least that many entries.
    /// </summary>
    public Vector2[] SwimmingToRight_HairPositionsFutureYui = new Vector2[] { new Vector2(-0.024f, 0.105f), new Vector2(-0.05f, 0.087f), new Vector2(-0.056f, 0.055f), new Vector2(-0.073f, 0.065f), new Vector2(-0.085f, 0.053f), new Vector2(-0.072f, 0.057f), new Vector2(-0.064f, 0.074f), new Vector2(-0.013f, 0.079f), new Vector2(-0.010f, 0.077f), new Vector2(0.047f, 0.076f), new Vector2(0.058f, 0.076f), new Vector2(0.037f, 0.099f) };

    public Vector2[] SwimmingToLeft_HairPositionsFutureYui = new Vector2[] { new Vector2(-0.006f, 0.106f), new Vector2(0.029f, 0.093f), new Vector2(0.043f, 0.088_4f), new Vector2(0.057f, 0.07f), new Vector2(0.078f, 0.053f), new Vector2(0.079_6f, 0.056f), new Vector2(0.061_3f, 0.080f), new Vector2(0.017f, 0.080_7f), new Vector2(-0.013f, 0.081f), new Vector2(-0.043_2f, 0.079f), new Vector2(-0.055f, 0.079f), new Vector2(-0.039f, 0.089f) };

    public Vector2[] WalkToLeft_HairPositionsFutureYui = new Vector2[] { new Vector2(0.031f,  0.073f), new Vector2(0.031f,  0.073f), new Vector2(0.033f,  0.048f), new Vector2(0.022f, 0.081f), new Vector2(0.022f,  0.100f), new Vector2(0.022f,  0.074f), new Vector2(0.035f,  0.052f), new Vector2(0.035f,  0.052f), new Vector2(0.031f,  0.070f), new Vector2(0.031f,  0.077f), new Vector2(-0.031f,  0.077f) };

    public Vector2[] WalkToRight_HairPositionsFutureYui = new Vector2[] {new Vector2(-0.031f,  0.073f),new Vector2(-0.031f,  0.073f),new Vector2(-0.033f,  0.048f), new Vector2(-0.022f, 0.081f), new Vector2(-0.022f,  0.100f), new Vector2( -0.022f,  0.074f), new Vector2(-0.035f,  0.052f), new Vector2(-0.035f,  0.052f), new Vector2(-0.031f,  0.070f),  new Vector2(-0.031f,  0.077f), new Vector2(-0.031f,  0.077f) };

    public Vector2[] WalkToLeft_HairPositionsPastYui = new Vector2[] { new Vector2(0.082f,  0.189f), new Vector2(0.082f,  0.161f), new Vector2(0.082f,  0.161f), new Vector2(0.082f,  0.193f), new Vector2(0.082f,  0.207f), new Vector2(0.082f,  0.186f), new Vector2(0.082f,  0.170f), new Vector2(0.082f,  0.170f), new Vector2(0.082f,  0.195f), new Vector2(0.082f,  0.202f), new Vector2(0.082f,  0.202f) };

    public Vector2[] WalkToRight_HairPositionsPastYui = new Vector2[] { new Vector2(-0.082f,  0.189f), new Vector2(-0.082f,  0.161f), new Vector2(-0.082f,  0.161f), new Vector2(-0.082f,  0.193f), new Vector2(-0.082f,  0.207f), new Vector2(-0.082f,  0.186f), new Vector2(-0.082f,  0.170f), new Vector2(-0.082f,  0.170f), new Vector2(-0.082f,  0.195f), new Vector2(-0.082f,  0.202f), new Vector2(-0.082f,  0.202f) };

    public Vector2[] PushingToLeft_HairPositionsPastYui = new Vector2[] { new Vector2(0.082f,  0.189f), new Vector2(0.082f,  0.161f), new Vector2(0.082f,  0.161f), new Vector2(0.082f,  0.193f), new Vector2(0.082f,  0.207f), new Vector2(0.082f,  0.186f), new Vector2(0.082f,  0.170f), new Vector2(0.082f,  0.170f), new Vector2(0.082f,  0.195f), new Vector2(0.082f,  0.202f), new Vector2(0.082f,  0.202f) };

    public Vector2[] PushingToRight_HairPositionsPastYui = new Vector2[] { new Vector2(-0.082f,  0.189f), new Vector2(-0.082f,  0.161f), new Vector2(-0.082f,  0.161f), new Vector2(-0.082f,  0.193f), new Vector2(-0.082f,  0.207f), new Vector2(-0.082f,  0.186f), new Vector2(-0.082f,  0.170f), new Vector2(-0.082f,  0.170f), new Vector2(-0.082f,  0.195f), new Vector2(-0.082f,  0.202f), new Vector2(-0.082f,  0.202f) };

    public Vector2[] PushingToLeft_HairPositionsFutureYui = new Vector2[] { new Vector2(0.031f,  0.073f), new Vector2(0.031f,  0.073f), new Vector2(0.033f,  0.048f), new Vector2(0.022f, 0.081f), new Vector2(0.022f,  0.100f), new Vector2(0.022f,  0.074f), new Vector2(0.035f,  0.052f), new Vector2(0.035f,  0.052f), new Vector2(0.031f,  0.070f), new Vector2(0.031f,  0.077f), new Vector2(-0.031f,  0.077f) };

    public Vector2[] PushingToRight_HairPositionsFutureYui = new Vector2[] {new Vector2(-0.031f,  0.073f),new Vector2(-0.031f,  0.073f),new Vector2(-0.033f,  0.048f), new Vector2(-0.022f, 0.081f), new Vector2(-0.022f,  0.100f), new Vector2( -0.022f,  0.074f), new Vector2(-0.035f,  0.052f), new Vector2(-0.035f,  0.052f), new Vector2(-0.031f,  0.070f),  new Vector2(-0.031f,  0.077f), new Vector2(-0.031f,  0.077f) };

    public Vector2[] SwimmingToRight_HairPositionsPastYui = new Vector2[] { new Vector2(0.020f, 0.25f), new Vector2(0.000f, 0.235f), new Vector2(-0.020f, 0.209f), new Vector2(-0.037f, 0.191f), new Vector2(-0.005f, 0.179f), new Vector2(-0.048f, 0.179f), new Vector2(-0.031f, 0.218f), new Vector2(0.008f, 0.220f), new Vector2(0.047f, 0.220f), new Vector2(0.069f, 0.220f), new Vector2(0.084f, 0.220f), new Vector2(0.056f, 0.246f) };

    public Vector2[] SwimmingToLeft_HairPositionsPastYui = new Vector2[] { new Vector2(-0.015f, 0.25f), new Vector2(0.008f, 0.233f), new Vector2(0.025f, 0.220f), new Vector2(0.040f, 0.203f), new Vector2(0.047f, 0.188f), new Vector2(0.047f, 0.192f), new Vector2(0.021f, 0.218f), new Vector2(-0.009f, 0.233f), new Vector2(-0.046f, 0.222f), new Vector2(-0.072f, 0.224f), new Vector2(-0.087f, 0.228f), new Vector2(-0.057f, 0.241f) };

    /// <summary>
    /// Per-SpringBone stiffness and drag, matched by position to the SpringBone components under
    /// the hair object. Each array needs at least one entry per bone. The Running arrays serve both
    /// walking and pushing.
    /// </summary>
    public BoneSetup[] FutureYuiBoneSetupIdle;
    public BoneSetup[] FutureYuiBoneSetupFalling;
    public BoneSetup[] FutureYuiBoneSetupRunning;
    public BoneSetup[] FutureYuiBoneSetupJumping;

    public BoneSetup[] PastYuiBoneSetupIdle;
    public BoneSetup[] PastYuiBoneSetupFalling;
    public BoneSetup[] PastYuiBoneSetupRunning;
    public BoneSetup[] PastYuiBoneSetupJumping;
    protected BGCharacter _character;
    protected BGCharacterJump _characterJump;
    protected Animator _animator;
    protected MMStateMachine<CharacterStates.MovementStates> _movement;
    /// <summary>
    /// Set on entering Crouching and cleared only by ChangeState's default case, which then starts
    /// the stand-up lerp. While it is set, SetStandingHairPosition changes nothing.
    /// </summary>
    protected bool _crouchingTransition;
    /// <summary>
    /// When true, FixedUpdate runs the stand-up lerp ahead of every state branch. standUpTime is
    /// that lerp's parameter, and _standingVerticalOffset is the height that ends it.
    /// </summary>
    private bool _isStandingUpTransition;
    private float _standingVerticalOffset;
    private bool _isHairSetForFalling;
    private float _standingHorizontalOffset;
    private float _currentRotation;
    private float standUpTime;

    private bool _swimmingTransition;
    private float _swimRotation;
    private bool _swimmingTransitionPrevious;
    private bool _isStandingUpTransitionFromSwim;
    /// <summary>
    /// Phase of the idle ping-pong wave, kept in the range [0, 2).
    /// </summary>
    private float standUpTimes;
    private Vector2[] _swimmingHairPositions;
    private Vector2[] _walkingHairPositions;
    /// <summary>
    /// Counts physics steps since the last frame advance. Swimming, walking and pushing share it,
    /// and ChangeState resets it together with the matching frame counter when one of those states
    /// begins.
    /// </summary>
    private int _timeInrement;
    private int _swimmingAnimationFrameCounter;
    private int _walkingAnimationFrameCounter;
    private int _pushingAnimationFrameCounter;

    /// <summary>
    /// Serializable so that arrays of it can be edited in the Unity Inspector. Each entry holds one
    /// SpringBone's stiffnessForce and dragForce.
    /// </summary>
    [Serializable]
    public struct BoneSetup
    {
        public float BoneStiffess;
        public float BoneDrag;
    }

    /// <summary>
    /// Caches components from this GameObject. BGCharacter must be present, because its
    /// MovementState is read at once.
    /// </summary>
    private void Awake()
    {
        _character = GetComponent<BGCharacter>();
        _characterJump = GetComponent<BGCharacterJump>();
        _animator = GetComponent<Animator>();
        _movement = _character.MovementState;
    }

    /// <summary>
    /// Exactly one branch runs per step, chosen first by the stand-up flag and then by movement
    /// state. States not listed here, such as Jumping or Falling, leave the hair where it last was.
    /// </summary>
    void FixedUpdate()
    {
        if (_isStandingUpTransition)
        {
            // Lerps from the position captured by SetStandingUpHairTransition toward offset plus
            // amplitude. With fixedDeltaTime 0.02, standUpTime grows by 0.05 per step from 0.02.
            // For past hair rising from y = -0.04 toward 0.07, y reaches 0.06 once t is at least
            // about 0.91, which takes about 19 steps.
            _currentHair.transform.localPosition = new Vector3(Mathf.Lerp(_currentHorizontalOffset, _currentHorizontalDisplacement, standUpTime), Mathf.Lerp(_currentVerticalOffset, _currentVerticalDisplacement, standUpTime), _currentHair.transform.localPosition.z);
            standUpTime += 2.5f * Time.fixedDeltaTime;
            // Ending relies on the vertical amplitude being non-negative, so that the lerp target
            // sits at or above the standing offset. Once ended, the standing offset becomes the
            // wave's vertical base, while the horizontal offset keeps the x captured at the start.
            if (_currentHair.transform.localPosition.y >= _standingVerticalOffset)
            {
                _isStandingUpTransition = false;
                _currentVerticalOffset = _standingVerticalOffset;
                return;
            }
        }
        else if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Swimming)
        {
            // The current frame is written every step, and the frame advances on every 4th step.
            // 12 frames therefore take 48 steps (0.96 s at 0.02 s per step) before the counter
            // wraps to 0, keeping the index within 0 to 11.
            _currentHair.transform.localPosition = new Vector3(_swimmingHairPositions[_swimmingAnimationFrameCounter].x, _swimmingHairPositions[_swimmingAnimationFrameCounter].y, _currentHair.transform.localPosition.z);
            _timeInrement++;
            if (_timeInrement == 4)
            {
                _timeInrement = 0;
                _swimmingAnimationFrameCounter++;
                if (_swimmingAnimationFrameCounter == 12)
                {
                    _swimmingAnimationFrameCounter = 0;
                    return;
                }
            }
        }
        else if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Walking)
        {
            // Walking advances a frame every 3rd step and wraps after 10 frames, giving 30 steps
            // per cycle.
            _currentHair.transform.localPosition = new Vector3(_walkingHairPositions[_walkingAnimationFrameCounter].x, _walkingHairPositions[_walkingAnimationFrameCounter].y, _currentHair.transform.localPosition.z);
            _timeInrement++;
            if (_timeInrement == 3)
            {
                _timeInrement = 0;
                _walkingAnimationFrameCounter++;
                if (_walkingAnimationFrameCounter == 10)
                {
                    _walkingAnimationFrameCounter = 0;
                    return;
                }
            }
        }
        else if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Pushing)
        {
            // Pushing reads the same _walkingHairPositions field, which SetPushingHairPosition
            // fills with a pushing table, but it keeps its own frame counter.
            _currentHair.transform.localPosition = new Vector3(_walkingHairPositions[_pushingAnimationFrameCounter].x, _walkingHairPositions[_pushingAnimationFrameCounter].y, _currentHair.transform.localPosition.z);
            _timeInrement++;
            if (_timeInrement == 3)
            {
                _timeInrement = 0;
                _pushingAnimationFrameCounter++;
                if (_pushingAnimationFrameCounter == 10)
                {
                    _pushingAnimationFrameCounter = 0;
                    return;
                }
            }
        }
        else if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Idle || _character.MovementState.CurrentState == CharacterStates.MovementStates.Crouching || _character.MovementState.CurrentState == CharacterStates.MovementStates.Running || _character.MovementState.CurrentState == CharacterStates.MovementStates.SwimmingIdle)
        {
            // Idle, Crouching, Running and SwimmingIdle share one wave between offset and offset
            // plus amplitude. It uses whatever offsets the last Set* call left, so crouch offsets
            // produce a lowered wave.
            if (!IsHairDisabled)
            {
                // PingPong(standUpTimes, 1) rises from 0 to 1 as the phase goes from 0 to 1, then
                // falls back as it goes from 1 to 2. The phase gains 2.2 per second, so one full
                // wave takes about 0.91 s. For past hair facing right, x moves between -0.08 and
                // -0.07 and y between 0.06 and 0.07.
                _currentHair.transform.localPosition = new Vector3(Mathf.Lerp(_currentHorizontalOffset, _currentHorizontalDisplacement, Mathf.PingPong(standUpTimes, 1f)), Mathf.Lerp(_currentVerticalOffset, _currentVerticalDisplacement, Mathf.PingPong(standUpTimes, 1f)), _currentHair.transform.localPosition.z);
                standUpTimes += 2.2f * Time.fixedDeltaTime;
                // Wrapping at 2 keeps the phase bounded without changing PingPong's output, since
                // the wave's period is 2.
                standUpTimes %= 2f;
            }
        }
    }
    /// <summary>
    /// Switches to the past or future hair object. A visible previous hair is hidden first so that
    /// only one shows. The new hair has its world rotation cleared, is activated, and then
    /// ResetHairPosition overwrites the defaults below for the current state.
    /// </summary>
    public void Initialise(bool isFuture)
    {
        if (!IsHairDisabled && _currentHair != null)
        {
            DisableHair();
        }

        if (isFuture)
        {
            _currentHair = YuiFutureHair;
            _currentHorizontalOffset = FutureYuiHorizontalOffset;
            _currentVerticalOffset = FutureYuiVerticalOffset;
            // Stored as an absolute end point, not yet mirrored by facing: for the future
            // defaults, 0.010 + (-0.04) = -0.03.
            _currentHorizontalDisplacement = FutureYuiHorizontalDisplacement + FutureYuiHorizontalOffset;
            _currentVerticalDisplacement = FutureYuiVerticalDisplacement+ FutureYuiVerticalOffset;
            _currentSpeedOfHairWaving = FutureYuiSpeedOfHairWaving;
            // Only this branch presets a swimming table. SetSwimmingHairPosition chooses a table
            // for either hair object when swimming is entered.
            _swimmingHairPositions = SwimmingToRight_HairPositionsFutureYui;
        }
        else
        {
            _currentHair = YuiPastHair;
            _currentHorizontalOffset = PastYuiHorizontalOffset;
            _currentVerticalOffset = PastYuiVerticalOffset;
            _currentHorizontalDisplacement = PastYuiHorizontalDisplacement + PastYuiHorizontalOffset;
            _currentVerticalDisplacement = PastYuiVerticalDisplacement + PastYuiVerticalOffset;
            _currentSpeedOfHairWaving = PastYuiSpeedOfHairWaving;
        }
        _currentHair.transform.eulerAngles = new Vector3(0, 0, 0);
        EnableHair();
        ResetHairPosition();
    }
    /// <summary>
    /// Mirrors the horizontal offset and amplitude by facing and uses the crouching value as an
    /// absolute vertical base. For past hair facing left (multiplier -1): x offset 0.08, x end 0.08
    /// - 0.010 = 0.07, y offset -0.04, y end -0.03.
    /// </summary>
    private void SetCrouchingHairPosition()
    {
        if (_currentHair == YuiPastHair)
        {
            _currentHorizontalOffset = PastYuiHorizontalOffset * getHairRotationMultplier();
            _currentHorizontalDisplacement = PastYuiHorizontalDisplacement * getHairRotationMultplier() + _currentHorizontalOffset;
            _currentVerticalOffset = PastYuiCroacingVerticalOffset;
            _currentVerticalDisplacement = _currentVerticalOffset + PastYuiVerticalDisplacement;
        }
        else
        {
            _currentHorizontalOffset = FutureYuiHorizontalOffset * getHairRotationMultplier();
            _currentHorizontalDisplacement = FutureYuiHorizontalDisplacement * getHairRotationMultplier() + _currentHorizontalOffset;
            _currentVerticalOffset = FutureYuiCroacingVerticalOffset;
            _currentVerticalDisplacement = _currentVerticalOffset + FutureYuiVerticalDisplacement;
        }
        _currentRotation = 0f;
        _currentHair.transform.eulerAngles = new Vector3(0, 0, -getHairRotationMultplier() * _currentRotation);
    }

    /// <summary>
    /// Prepares the lerp FixedUpdate runs while _isStandingUpTransition is set. The start is the
    /// hair's current local position, the end is the standing offset plus amplitude, and
    /// _standingVerticalOffset is the height that stops it. standUpTime restarts at 0.02, so the
    /// first step already covers 2% of the way.
    /// </summary>
    private void SetStandingUpHairTransition()
    {
        if (_currentHair == YuiPastHair)
        {
            _standingVerticalOffset = PastYuiVerticalOffset;
            _currentVerticalOffset = _currentHair.transform.localPosition.y;
            _currentVerticalDisplacement = PastYuiVerticalDisplacement + PastYuiVerticalOffset;
            _standingHorizontalOffset = getHairRotationMultplier() * PastYuiHorizontalOffset;
            _currentHorizontalOffset = _currentHair.transform.localPosition.x;
            _currentHorizontalDisplacement = getHairRotationMultplier() * (PastYuiHorizontalDisplacement) + getHairRotationMultplier() * PastYuiHorizontalOffset;
        }
        else
        {
            _standingVerticalOffset = FutureYuiVerticalOffset;
            _currentVerticalOffset = _currentHair.transform.localPosition.y;
            _currentVerticalDisplacement = FutureYuiVerticalDisplacement + FutureYuiVerticalOffset;
            _standingHorizontalOffset = getHairRotationMultplier() * FutureYuiHorizontalOffset;
            _currentHorizontalOffset = _currentHair.transform.localPosition.x;
            _currentHorizontalDisplacement = getHairRotationMultplier() * (FutureYuiHorizontalDisplacement) + getHairRotationMultplier() * FutureYuiHorizontalOffset;
        }
        _currentRotation = 0f;
        _currentHair.transform.eulerAngles = new Vector3(0, 0, -getHairRotationMultplier() *_currentRotation);
        _isStandingUpTransition = true;
        standUpTime = 0.02f;
    }

    /// <summary>
    /// Reads facing from the hair's own x scale: exactly 1 gives 1, and any other value, including
    /// -1 or 2, gives -1. The result mirrors horizontal offsets, sets the sign of z rotation and
    /// picks the Left or Right frame tables.
    /// </summary>
    private float getHairRotationMultplier()
    {
        if(_currentHair.transform.localScale.x == 1)
        {
            return 1;
        }
        return -1;
    }

    /// <summary>
    /// Picks the swimming table by facing. Only the future hair is also tilted: to -45 degrees on z
    /// when facing right and +45 when facing left. eulerAngles sets world rotation, so the result
    /// does not depend on parent rotation.
    /// </summary>
    private void SetSwimmingHairPosition()
    {
        if (_currentHair == YuiPastHair)
        {
            if (getHairRotationMultplier() == 1)
            {
                _swimmingHairPositions = SwimmingToRight_HairPositionsPastYui;
            }
            else
            {
                _swimmingHairPositions = SwimmingToLeft_HairPositionsPastYui;
            }
        }
        else
        {
            if (getHairRotationMultplier() == 1)
            {
                _swimmingHairPositions = SwimmingToRight_HairPositionsFutureYui;
            }
            else
            {
                _swimmingHairPositions = SwimmingToLeft_HairPositionsFutureYui;
            }
            _currentRotation = 45f;
            _currentHair.transform.eulerAngles = new Vector3(0, 0, -getHairRotationMultplier() * _currentRotation);
        }
        // Resets the stand-up lerp parameter, which is read only while _isStandingUpTransition is
        // set.
        standUpTime = 0.02f;
    }

    /// <summary>
    /// Loads a pushing table into _walkingHairPositions, the field FixedUpdate's pushing branch
    /// reads.
    /// </summary>
    private void SetPushingHairPosition()
    {
        if (_currentHair == YuiPastHair)
        {
            if (getHairRotationMultplier() == 1)
            {
                _walkingHairPositions = PushingToRight_HairPositionsPastYui;
            }
            else
            {
                _walkingHairPositions = PushingToLeft_HairPositionsPastYui;
            }
        }
        else
        {
            if (getHairRotationMultplier() == 1)
            {
                _walkingHairPositions = PushingToRight_HairPositionsFutureYui;
            }
            else
            {
                _walkingHairPositions = PushingToLeft_HairPositionsFutureYui;
            }
        }
        standUpTime = 0.02f;
    }

    /// <summary>
    /// The table is chosen only on entry, so a facing change mid-walk keeps the old table until
    /// ResetHairPosition runs again.
    /// </summary>
    private void SetWalkingHairPosition()
    {
        if (_currentHair == YuiPastHair)
        {
            if (getHairRotationMultplier() == 1)
            {
                _walkingHairPositions = WalkToRight_HairPositionsPastYui;
            }
            else
            {
                _walkingHairPositions = WalkToLeft_HairPositionsPastYui;
            }
        }
        else
        {
            if (getHairRotationMultplier() == 1)
            {
                _walkingHairPositions = WalkToRight_HairPositionsFutureYui;
            }
            else
            {
                _walkingHairPositions = WalkToLeft_HairPositionsFutureYui;
            }
        }
        standUpTime = 0.02f;
    }

    /// <summary>
    /// Applies the current movement state. The hair is hidden for Megastomping, LadderClimbing,
    /// Dashing, Rolling, double jumps and time-portal falls; otherwise it is shown and its offsets
    /// are reloaded. Frame-table states reset their frame and step counters so their cycle starts
    /// at frame 0.
    /// </summary>
    public void ChangeState()
    {
        switch (_character.MovementState.CurrentState)
        {
            case CharacterStates.MovementStates.Crouching:
                // The flag outlasts Crouching: because SetStandingHairPosition refuses while it is
                // set, a jump or run started from a crouch keeps crouch offsets until the default
                // case clears it.
                _crouchingTransition = true;
                if (IsHairDisabled)
                {
                    EnableHair();
                }
                // ResetHairPosition sees Crouching and calls SetCrouchingHairPosition, a path the
                // flag does not block.
                ResetHairPosition();
                return;
            case CharacterStates.MovementStates.Megastomping:
                DisableHair();
                return;
            case CharacterStates.MovementStates.Swimming:
                _timeInrement = 0;
                _swimmingAnimationFrameCounter = 0;
                ResetHairPosition();
                return;
            case CharacterStates.MovementStates.Jumping:
                // A double jump hides the hair. A first jump reloads standing offsets and the
                // jumping bone setup, then shows the hair.
                if (_characterJump.IsDoubleJumping())
                {
                    DisableHair();
                    return;
                }
                ResetHairPosition();
                if (IsHairDisabled)
                {
                    EnableHair();
                }
                return;
            case CharacterStates.MovementStates.LadderClimbing:
                DisableHair();
                return;
            case CharacterStates.MovementStates.Dashing:
                DisableHair();
                return;
            case CharacterStates.MovementStates.Rolling:
                DisableHair();
                return;
            case CharacterStates.MovementStates.Running:
                ResetHairPosition();
                if (IsHairDisabled)
                {
                    EnableHair();
                }
                return;
            case CharacterStates.MovementStates.Walking:
                _timeInrement = 0;
                _walkingAnimationFrameCounter = 0;
                ResetHairPosition();
                if (IsHairDisabled)
                {
                    EnableHair();
                }
                return;
            case CharacterStates.MovementStates.Pushing:
                _timeInrement = 0;
                _pushingAnimationFrameCounter = 0;
                ResetHairPosition();
                if (IsHairDisabled)
                {
                    EnableHair();
                }
                return;
            case CharacterStates.MovementStates.Falling:

                // The Animator is optional. When it is present and either time-portal bool is
                // true, the hair stays hidden for that fall.
                if (_animator)
                {
                    if (_animator.GetBool("ActivateTimePortalStart") || _animator.GetBool("ActivateTimePortalEnd"))
                    {
                        DisableHair();
                        return;
                    }
                }
                if (IsHairDisabled)
                {
                    EnableHair();
                }
                ResetHairPosition();
                return;
            // Covers Idle, SwimmingIdle and every other state without its own case. Leaving a
            // crouch into one of these starts the stand-up lerp instead of snapping the hair to
            // standing offsets.
            default:
                {
                    if (IsHairDisabled)
                    {
                        EnableHair();
                    }
                    if (_crouchingTransition)
                    {
                        _crouchingTransition = false;
                        // With the flag cleared, later ResetHairPosition calls can apply standing
                        // offsets again.
                        SetStandingUpHairTransition();
                        return;
                    }
                    ResetHairPosition();
                    return;
                }
        }
    }

    /// <summary>
    /// Both methods need _currentHair set by Initialise, and they keep the flag and the object's
    /// active state in step.
    /// </summary>
    public void DisableHair()
    {
        IsHairDisabled = true;
        _currentHair.SetActive(false);
    }

    public void EnableHair()
    {
        IsHairDisabled = false;
        _currentHair.SetActive(true);
    }

    /// <summary>
    /// Crouching and Swimming change position only, and Pushing and Walking also apply the running
    /// bone setup. Falling, Jumping and all other states take standing offsets plus their bone
    /// setup, but both are skipped while a crouch transition is pending. _character is tested with
    /// Unity's implicit bool, so a destroyed component also skips everything.
    /// </summary>
    public void ResetHairPosition()
    {
        if (_character)
        {
            if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Crouching)
            {
                SetCrouchingHairPosition();
                return;
            }

            if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Swimming)
            {
                SetSwimmingHairPosition();
                return;
            }

            if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Pushing)
            {
                SetBonesWalkingStiffness();
                SetPushingHairPosition();
                return;
            }

            if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Falling)
            {
                if (SetStandingHairPosition())
                {
                    SetBonesFallingStiffness();
                }
                return;
            }
            else if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Jumping)
            {
                if (SetStandingHairPosition())
                {
                    SetBonesJumpingStiffness();
                }
                return;
            }
            else if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Walking)
            {
                SetBonesWalkingStiffness();
                SetWalkingHairPosition();
                return;
            }
            else
            {
                if (SetStandingHairPosition())
                {
                    SetBonesIdleStiffness();
                }
            }
        }
    }

    /// <summary>
    /// Returns false and changes nothing while _crouchingTransition is set, so callers skip bone
    /// setup as well. Otherwise it mirrors the horizontal offset and amplitude by facing and raises
    /// the vertical base in SwimmingIdle. For future hair facing left: x offset 0.04, x end 0.03;
    /// in SwimmingIdle, y offset 0.07 and y end 0.08.
    /// </summary>
    public bool SetStandingHairPosition()
    {
        if (_crouchingTransition)
        {
            return false;
        }
        if (_currentHair == YuiPastHair)
        {
            _currentHorizontalOffset = getHairRotationMultplier() * PastYuiHorizontalOffset;
            _currentHorizontalDisplacement = getHairRotationMultplier() * PastYuiHorizontalDisplacement + _currentHorizontalOffset;
            if (_character.MovementState.CurrentState == CharacterStates.MovementStates.SwimmingIdle)
            {
                _currentVerticalOffset = PastYuiVerticalOffset + PastYuiSwimmingIdleVerticalOffset;
            }
            else
            {
                _currentVerticalOffset = PastYuiVerticalOffset;
            }
            _currentVerticalDisplacement = PastYuiVerticalDisplacement + _currentVerticalOffset;
            _currentSpeedOfHairWaving = PastYuiSpeedOfHairWaving;
        }
        else
        {
            _currentHorizontalOffset = getHairRotationMultplier() * FutureYuiHorizontalOffset;
            _currentHorizontalDisplacement = getHairRotationMultplier() * FutureYuiHorizontalDisplacement + _currentHorizontalOffset;
            if (_character.MovementState.CurrentState == CharacterStates.MovementStates.SwimmingIdle)
            {
                _currentVerticalOffset = FutureYuiVerticalOffset + FutureYuiSwimmingIdleVerticalOffset;

            }
            else
            {
                _currentVerticalOffset = FutureYuiVerticalOffset;
            }
            _currentVerticalDisplacement = FutureYuiVerticalDisplacement + _currentVerticalOffset;
            _currentSpeedOfHairWaving = FutureYuiSpeedOfHairWaving;
        }
        _currentRotation = 0f;
        _currentHair.transform.eulerAngles = new Vector3(0, 0, -getHairRotationMultplier() * _currentRotation);
        return true;
    }
    /// <summary>
    /// Pairs the i-th SpringBone returned by GetComponentsInChildren with the i-th array entry. An
    /// array shorter than the bone count throws IndexOutOfRangeException, and extra entries are
    /// ignored.
    /// </summary>
    public void SetBonesFallingStiffness()
    {
        var i = 0;
        var allYui = _currentHair.GetComponentsInChildren<UnityChan.SpringBone>();
        foreach (var yui in allYui)
        {
            if (_currentHair == YuiPastHair)
            {
                yui.stiffnessForce = PastYuiBoneSetupFalling[i].BoneStiffess;
                yui.dragForce = PastYuiBoneSetupFalling[i].BoneDrag;
            }
            else
            {
                yui.stiffnessForce = FutureYuiBoneSetupFalling[i].BoneStiffess;
                yui.dragForce = FutureYuiBoneSetupFalling[i].BoneDrag;
            }
            i++;
        }
    }

    /// <summary>
    /// Same pairing as SetBonesFallingStiffness, using the Idle arrays for standing, running and
    /// swimming-idle states.
    /// </summary>
    public void SetBonesIdleStiffness()
    {
        var i = 0;
        var allYui = _currentHair.GetComponentsInChildren<UnityChan.SpringBone>();
        foreach (var yui in allYui)
        {
            if (_currentHair == YuiPastHair)
            {
                yui.stiffnessForce = PastYuiBoneSetupIdle[i].BoneStiffess;
                yui.dragForce = PastYuiBoneSetupIdle[i].BoneDrag;
            }
            else
            {
                yui.stiffnessForce = FutureYuiBoneSetupIdle[i].BoneStiffess;
                yui.dragForce = FutureYuiBoneSetupIdle[i].BoneDrag;
            }
            i++;
        }
    }

    /// <summary>
    /// Used for both Walking and Pushing, reading the Running arrays with the same index pairing.
    /// </summary>
    public void SetBonesWalkingStiffness()
    {
        var i = 0;
        var allYui = _currentHair.GetComponentsInChildren<UnityChan.SpringBone>();
        foreach (var yui in allYui)
        {
            if (_currentHair == YuiPastHair)
            {
                yui.stiffnessForce = PastYuiBoneSetupRunning[i].BoneStiffess;
                yui.dragForce = PastYuiBoneSetupRunning[i].BoneDrag;
            }
            else
            {
                yui.stiffnessForce = FutureYuiBoneSetupRunning[i].BoneStiffess;
                yui.dragForce = FutureYuiBoneSetupRunning[i].BoneDrag;
            }
            i++;
        }
    }

    /// <summary>
    /// Same index pairing, using the Jumping arrays, applied only when ResetHairPosition sees
    /// Jumping.
    /// </summary>
    public void SetBonesJumpingStiffness()
    {
        var i = 0;
        var allYui = _currentHair.GetComponentsInChildren<UnityChan.SpringBone>();
        foreach (var yui in allYui)
        {
            if (_currentHair == YuiPastHair)
            {
                yui.stiffnessForce = PastYuiBoneSetupJumping[i].BoneStiffess;
                yui.dragForce = PastYuiBoneSetupJumping[i].BoneDrag;
            }
            else
            {
                yui.stiffnessForce = FutureYuiBoneSetupJumping[i].BoneStiffess;
                yui.dragForce = FutureYuiBoneSetupJumping[i].BoneDrag;
            }
            i++;
        }
    }
}
