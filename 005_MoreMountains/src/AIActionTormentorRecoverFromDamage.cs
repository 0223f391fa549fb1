/*
 * Handles the boss's recovery after taking damage. It first tweens the boss to a fixed recovery
 * point. It then turns on the shadow aura and particle emission, switches off the lanterns and
 * plays the pulse sound. A timed run of animator triggers follows, ending with the brain sent
 * straight to StompAttack. OnExitState kills the move, stops the timed steps and turns the aura
 * and emission back off.
 */
using System.Collections;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionTormentorRecoverFromDamage : AIAction
{
    [Header("References")]
    [SerializeField] private AITormentorBoss _tormentorWrapper;
    [SerializeField] private Animator _animator;
    [SerializeField] private GameObject _recoveringShadowAura;
    [SerializeField] private Transform _recoverPosition;
    [SerializeField] private ParticleSystem _auraPFX;

    [Header("Settings")]
    [SerializeField] private float _endRecoveryAnimationTime = 0.5f;
    [SerializeField] private float _recoveringTimeLength = 2.5f;
    /// <summary>
    /// The move time is fixed, so a boss farther from the point travels faster to arrive in 0.5
    /// seconds.
    /// </summary>
    [SerializeField] private float _moveToRecoveryPositionTime = 0.5f;
    
    private bool _isRecovering;
    private Sequence _goToRecoveryPositionTweenSequence;

    protected override void Initialization()
    {
        base.Initialization();

    }

    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            StartRecovering();
        }

        base.PerformAction();
    }
    
    public void FinishRecovering()
    {
        StopAllCoroutines();
        _isRecovering = false;
        // Hides the aura; particle emission is left on here and switched off in OnExitState.
        _recoveringShadowAura.SetActive(false);
        _brain.TransitionToState("StompAttack");
    }

    private void StartRecovering()
    {
        // Only the first PerformAction call in a visit starts the move.
        if (_isRecovering) return;
        _isRecovering = true;
        
        _animator.SetTrigger("RecoveryStart");
        
        _goToRecoveryPositionTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);
        // The timed steps start from the tween's completion callback, after the boss has arrived.
        _goToRecoveryPositionTweenSequence.Append(transform.DOMove(_recoverPosition.position, _moveToRecoveryPositionTime)
                .SetUpdate(UpdateType.Fixed)
                .OnComplete(() => { StartCoroutine(Recovering_Coroutine()); }));
    }

    private IEnumerator Recovering_Coroutine()
    {
        yield return new WaitForSeconds(0.1f);
        // emission is a struct handle onto the particle system, so setting enabled on this local
        // copy still changes the system.
        var emissionModule = _auraPFX.emission;
        emissionModule.enabled = true;
        _recoveringShadowAura.SetActive(true);
        _tormentorWrapper.TurnOffLanterns();

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("tormentor_dark_pulses", gameObject);
        }
        
        // With the defaults the boss spends 0.1 + 2.5 + 0.5 + 0.5 = 3.6 seconds after arriving
        // before FinishRecovering.
        yield return new WaitForSeconds(_recoveringTimeLength);

        _animator.ResetTrigger("RecoveryStart");
        _animator.SetTrigger("RecoveryEnd");

        yield return new WaitForSeconds(_endRecoveryAnimationTime);
        
        _animator.ResetTrigger("RecoveryEnd");
        // The stomp telegraph animation fills the last 0.5 seconds before the StompAttack state
        // begins.
        _animator.SetTrigger("MegaStompTelegraph");
        
        yield return new WaitForSeconds(0.5f);
        
        FinishRecovering();
    }
    
    public override void OnExitState()
    {
        base.OnExitState();

        _goToRecoveryPositionTweenSequence.Kill();
        StopAllCoroutines();
        _isRecovering = false;
        
        var emissionModule = _auraPFX.emission;
        emissionModule.enabled = false;
        _recoveringShadowAura.SetActive(false);
    }

    protected void OnRestart()
    {
        _change = 0;
        _isRecovering = false;
    }
    
    protected virtual void OnEnable()
    {
        _tormentorWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _tormentorWrapper.OnRestartEvent -= OnRestart;
    }
}
