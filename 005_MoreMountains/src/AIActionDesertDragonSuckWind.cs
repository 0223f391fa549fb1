/*
 * Runs the inhale attack. The head tilts as a telegraph, then the mouth opens and the inhale
 * sound, camera shake, wind, weak spot and jaw colliders switch on until the state exits.
 * AIActionDesertDragonSelectAttack sets the durations. PerformAction gives the
 * attack-plus-telegraph length to the time-in-state decision, so the state lasts that long, then
 * starts the coroutine. StopAttack undoes each effect and runs on state exit and on arena restart.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using DG.Tweening;
using System.Collections;
using UnityEngine.Playables;

public class AIActionDesertDragonSuckWind : AIAction
{
    [Header("References")]
    [SerializeField] AIDesertDragonArena _AIDesertDragonArena;
    [SerializeField] GameObject _telegaphSuckWind;
    [SerializeField] GameObject _weakSpot;
    [SerializeField] Collider2D[] _interiorJawColliders;
    [SerializeField] AIDecisionTimeInState _AIDecisionTimeInState;    
    [SerializeField] Animator _animator;

    [Header("Settings")]
    private float _timeLengthTelegraphAttackTime = .12f;

    [Header("Tween Settings")]
    [SerializeField] GameObject _dragonHead;
    [SerializeField] AnimationCurve _easeMode;

    [SerializeField] Wind _suckWind;
    private Sequence _tweenTelegraphSequence;


    private float _attackTimeLenght = 5;
    private float _speed = 1f;

    protected override void Initialization()
    {
        base.Initialization();
    }

    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            // With attack 5 and telegraph 1, the state is held for 6 seconds.
            _AIDecisionTimeInState.ChangeTime(_attackTimeLenght + _timeLengthTelegraphAttackTime, _attackTimeLenght + _timeLengthTelegraphAttackTime);            
            StartAttack();

        }

        base.PerformAction();
    }

    public void SetTimeLength(float timeLength, float telegraphTimeLenght)
    {
        _attackTimeLenght = timeLength;
        _timeLengthTelegraphAttackTime = telegraphTimeLenght;
    }

    public void StopAttack()
    {
        // The stop sound is paired with the loop-start sound played in the coroutine.
        if (MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
        {
            MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance.PlaySound("inhale_sound_loop_stop", this.gameObject);
        }



        // Animator parameters are reset first, then CloseMouth is set.
        MoreMountains.CorgiEngine.Helpers.ResetParameters(_animator);

        _animator.SetTrigger("CloseMouth");
        _telegaphSuckWind.SetActive(false);
        Singleton<DesertDragonArenaController>.Instance.StopCameraShake();

        // The wind is turned off before its object is deactivated.
        _suckWind.TurnOff();
        _suckWind.gameObject.SetActive(false);
        _weakSpot.SetActive(false);
        // Mirrors the loop in the coroutine that turns these colliders on.
        for (int i = 0; i < _interiorJawColliders.Length; i++)
        {
            _interiorJawColliders[i].gameObject.SetActive(false);
        }
    }


    public void StartAttack()
    
    {
        
        StartCoroutine(AttackSuckWind_Coroutine());
    }
    
    IEnumerator AttackSuckWind_Coroutine()
    {
       
        _tweenTelegraphSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);        

        // Tilts the head 7.5 degrees on Z over the telegraph time.
        _tweenTelegraphSequence.Append(_dragonHead.transform.DORotate(new Vector3(0, 0, 7.5f), _timeLengthTelegraphAttackTime, RotateMode.Fast)
            .SetUpdate(UpdateType.Fixed)
            .SetEase(_easeMode));

        // The wait matches the tilt so the attack begins once the head is fully tilted.
        yield return new WaitForSeconds(_timeLengthTelegraphAttackTime);

        // The head swings back over half the telegraph with an overshoot ease, while the attack
        // effects start alongside it.
        _tweenTelegraphSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed)
            .Append(_dragonHead.transform.DORotate(new Vector3(0, 0, 0), _timeLengthTelegraphAttackTime / 2, RotateMode.Fast)
            .SetUpdate(UpdateType.Fixed)
            .SetEase(Ease.OutBack));

        _animator.SetTrigger("OpenMouth"); 

        if (MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
        {
            MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance.PlaySound("inhale_sound_loop_start", this.gameObject);
        }
        Singleton<DesertDragonArenaController>.Instance.CameraShake();
        _weakSpot.SetActive(true);        
        _suckWind.gameObject.SetActive(true);
        _suckWind.TurnOn();
        for (int i = 0; i < _interiorJawColliders.Length; i++)
        {
            _interiorJawColliders[i].gameObject.SetActive(true);
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();

        // StopAttack runs before StopAllCoroutines, and stopping the coroutine keeps one still in
        // its telegraph wait from turning the effects on after exit.
        StopAttack();
       
        StopAllCoroutines();        
    }
    
    
    
    protected void OnRestart()
    {
        StopAllCoroutines();
        StopAttack();
        // Clears the inherited _change field after the attack effects are shut off.
        _change = 0;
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
