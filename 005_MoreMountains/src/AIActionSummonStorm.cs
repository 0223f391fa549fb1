using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening; 

/// <summary>
/// Has the desert dragon summon the shadow storm. On entry the dragon closes its mouth, stops
/// moving and tweens vertically to the summon height over two seconds. When the tween completes,
/// the ShadowStormController summons the storm. A coroutine then waits 2.5 seconds before letting
/// the dragon move again and sending the brain to Idle.
/// </summary>
public class AIActionSummonStorm : AIAction
{
    [SerializeField] private ShadowStormController _shadowStormController;
    [SerializeField] private AIDesertDragonArena _AIDesertDragonArena;
    [SerializeField] private Animator _animator;
    [SerializeField] private Transform _summonStormPosition;

    [SerializeField] private float _attackTimeLenght = 5;
    private Sequence _moveToSummonTweenSequence;



    protected override void Initialization()
    {
        base.Initialization();
    }

    /// <summary>
    /// On PerformAction we make sure we can perform our action, then we summon the storm if that's the case
    /// </summary>
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            SummonStorm();
        }
        base.PerformAction();
    }

    public void SummonStorm()
    {
        _animator.SetTrigger("CloseMouth");
        _AIDesertDragonArena.AlllowMovement(false);

        // Only y comes from the summon marker, while x and z stay where the dragon is, so the move
        // is purely vertical.
        Vector3  positionToSummonStorm = new Vector3(transform.position.x, _summonStormPosition.position.y, transform.position.z); 

        _moveToSummonTweenSequence = DOTween.Sequence();
        _moveToSummonTweenSequence.SetUpdate(UpdateType.Fixed);
        _moveToSummonTweenSequence.Append(transform.DOMove(positionToSummonStorm, 2.0f).SetUpdate(UpdateType.Fixed));
        // The storm appears only once the dragon has reached the summon height.
        _moveToSummonTweenSequence.onComplete += () =>
        {
            _shadowStormController.SummonStorm();
            StartCoroutine(EndSummonStorm());
        };
       
    }


    IEnumerator EndSummonStorm()
    {

        yield return new WaitForSeconds(2.5f);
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
        _change = 0;
        // Killing the tween without completing it keeps onComplete from running, so no storm is
        // summoned after a restart.
        if (_moveToSummonTweenSequence != null)
        {
            _moveToSummonTweenSequence.Kill();
        }

    }

    protected virtual void OnEnable()
    {
        _AIDesertDragonArena.OnRestartEvent += OnRestart;

    }

    /// <summary>
    /// On Disable, we unsubscribe from the restart event
    /// </summary>
    protected virtual void OnDisable()
    {
        _AIDesertDragonArena.OnRestartEvent -= OnRestart;
    }
}
