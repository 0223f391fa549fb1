/*
 * Puts the Ice Raven boss into a stomped state. Entering the state swaps the boss's hit collider
 * for its stomped collider. EndStomp, called from outside this class, plays the landing particles,
 * turns the stomped collider off, lets the boss move again and asks the wrapper to recover.
 */
using DG.Tweening;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionIceRavenStomped : AIAction
{
    #region Variables

    [Header("References")]
    [SerializeField] private AIIceRavenBoss _iceRavenWrapper;
    [SerializeField] private Animator _animator;
    [SerializeField] private ParticleSystem _fallLandingPFX;
    [SerializeField] private Collider2D _stompedCollider;
    [SerializeField] private Collider2D _hitCollider;

    [SerializeField] private float _attackTimeLenght = 5;
    [SerializeField] private float _telegraphTime = 1.5f;

    [SerializeField] private float _difficultyTelegraphTimeModifier = 0.35f;

    #endregion

    /// <summary>
    /// Called on Initialization
    /// </summary>
    protected override void Initialization()
    {
        base.Initialization();
    }

    /// <summary>
    /// Called when the brain enters this action
    /// </summary>
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            StartAttack();
        }
        base.PerformAction();
    }

    public void SetTimeLength(float timeLength, float telegraphTime)
    {
        _attackTimeLenght = timeLength;
        _telegraphTime = telegraphTime;
    }

    public void StartAttack()
    {
        _stompedCollider.gameObject.SetActive(true);
        // Nothing in this class turns the hit collider back on.
        _hitCollider.gameObject.SetActive(false); 
    }

    public void EndStomp()
    {
        _fallLandingPFX.Play();
        _stompedCollider.gameObject.SetActive(false);
        _iceRavenWrapper.AllowMovement(true);
        _iceRavenWrapper.RecoverFromStomp();
    }
    /// <summary>
    /// Called when the brain exits this action
    /// </summary>
    public override void OnExitState()
    {
        base.OnExitState();
    }

    protected void OnRestart()
    {
        // Stops coroutines only; the colliders keep whatever state they had when the restart
        // happened.
        StopAllCoroutines();
    }

    protected virtual void OnEnable()
    {
        _iceRavenWrapper.OnRestartEvent += OnRestart;

    }


    protected virtual void OnDisable()
    {
        _iceRavenWrapper.OnRestartEvent -= OnRestart;
    }


}
