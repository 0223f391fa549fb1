/*
 * Plays a ram attack as one DOTween sequence on fixed update. The character rises to a charge
 * point, is punched downward, dashes along a curved path to a ram point, then returns to where it
 * started. AIActionDesertDragonSelectAttack sets the timing through SetTimeLength before the brain
 * enters this state. A coroutine waits the full duration, then re-enables arena movement and sends
 * the brain to Idle; the arena's restart event stops that coroutine and kills the sequence.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using DG.Tweening;
using UpdateType = DG.Tweening.UpdateType;
using MoreMountains.Tools;
using System.Collections;
using UnityEngine.Playables;

public class AIActionDesertDragonRamAttack : AIAction
{
    [SerializeField] PlayableDirector _ramAttackTimeline;

    [SerializeField] AIDesertDragonArena _AIDesertDragonArena;
    [SerializeField] Animator _animator;

    [SerializeField] float _attackTimeLenght = 5;
    [SerializeField] float _telegraphTime = 1.5f;
    [SerializeField] float _difficultyTelegraphTimeModifier = .35f;
    [SerializeField] float _yOffsetRamChargePosition = .5f;

    [SerializeField] Transform _ramDistance;
    [SerializeField] Transform _ramChargePosition;

    [Header("Tween Settings")]
    [SerializeField] int _tweenPunchVibration = 20;
    [SerializeField] float _tweenPunchElasticity = .5f;
    [SerializeField] float _tweenPunchIntensity = .5f;
    [SerializeField] ShakePreset _ChargeCamShakePreset;
    [SerializeField] AnimationCurve _chargeCurve;
    [SerializeField] GameObject _dragonHead;

    private float _speed = 1f;
    private Sequence _ramTweenSequence;

    protected override void Initialization()
    {
        base.Initialization();
    }

    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            StartAttack();
        }
        base.PerformAction();
    }

    /// <param name="timeLength"> Time of the whole animation</param>
    /// <param name="telegraphTime"> Time before mouth closes and charge will start</param>
    public void SetTimeLength(float timeLength, float telegraphTime)
    {
        // Overrides the inspector defaults; StartAttack reads these values when it builds the
        // sequence.
        _attackTimeLenght = timeLength;
        _telegraphTime = telegraphTime;
    }

    public void SetRamSpeed(float speed)
    {
        _speed = speed;
        // Clears the inherited _change field along with storing the speed.
        _change = 0;
    }

    public void StartAttack()
    {        
        _animator.SetTrigger("CloseMouth");

        // The telegraph is split between the rise and the punch, and the attack time between the
        // dash and the return: attack 5 and telegraph 1.5 give 0.75 + 0.75 + 2.5 + 2.5 = 6.5
        // seconds.
        float ramTimeHalf = _attackTimeLenght / 2;
        float telegraphTimeHalf = _telegraphTime / 2;

        if (MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
        {
            MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance.PlaySound("provocative_dragon_sound", this.gameObject);
        }

        Vector3 ramStartPosition = transform.position;
        // The ram target takes only X from its marker and keeps the current Y and Z, so the dash
        // stays level.
        Vector3 ramDistance = new Vector3(_ramDistance.position.x,
                                            this.gameObject.transform.position.y,
                                            this.gameObject.transform.position.z);

        // The charge point is raised by _yOffsetRamChargePosition above the current height.
        Vector3 chargePosition = new Vector3(_ramChargePosition.position.x,
                                            this.gameObject.transform.position.y + _yOffsetRamChargePosition,
                                            this.gameObject.transform.position.z);

        // The path first passes 1 unit left of the start as a backswing, then runs to the ram
        // point.
        Vector3[] path = { new Vector3(ramStartPosition.x - 1, ramStartPosition.y, ramStartPosition.z), ramDistance };

        // Each tween and the sequence run on fixed update so their timing follows the physics
        // step.
        _ramTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);

        _ramTweenSequence.Append(transform.DOMove(chargePosition, telegraphTimeHalf)
            .SetEase(_chargeCurve)
            .SetUpdate(UpdateType.Fixed)
            .OnComplete(() => { ProCamera2DShake.Instance.Shake(_ChargeCamShakePreset); }));

        // The punch ends back at the charge point, so the dash starts from there.
        _ramTweenSequence
            .Append(transform.DOPunchPosition(Vector3.down * _tweenPunchIntensity,
            telegraphTimeHalf,
            _tweenPunchVibration,
            _tweenPunchElasticity)
            .SetUpdate(UpdateType.Fixed));

        // OnComplete plays the impact sound, if a SoundManager exists, and shakes the camera at
        // the ram point.
        _ramTweenSequence.Append(gameObject.transform.DOPath(path, ramTimeHalf, PathType.CatmullRom, PathMode.Full3D)
            .SetEase(Ease.OutExpo)
            .SetUpdate(UpdateType.Fixed)
            .OnComplete(() => { if (MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null) { MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance.PlaySound("impact_head", this.gameObject); } ProCamera2DShake.Instance.Shake(_ChargeCamShakePreset); }));
                          

        // Returns to the position captured when StartAttack began.
        _ramTweenSequence.Append(transform.DOMove(ramStartPosition, ramTimeHalf)
            .SetEase(Ease.OutExpo)
            .SetUpdate(UpdateType.Fixed)); 
        
        StartCoroutine(EndRammingAttack());       
    }

    private IEnumerator EndRammingAttack()
    {
        // The wait equals the sum of the four tween durations, so movement is re-enabled only
        // after the return finishes.
        yield return new WaitForSeconds(_attackTimeLenght+ _telegraphTime);
        _AIDesertDragonArena.AlllowMovement(true);
        _brain.TransitionToState("Idle");
    }

    public override void OnExitState()
    {
        base.OnExitState();          
    }
    
    protected void OnRestart()
    {
        StopAllCoroutines();
        // Stopping coroutines prevents the delayed Idle transition, and Kill stops the sequence
        // mid-move.
        _ramTweenSequence.Kill();
    }

    protected virtual void OnEnable()
    {
        _AIDesertDragonArena.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _AIDesertDragonArena.OnRestartEvent -= OnRestart;
    }
}
