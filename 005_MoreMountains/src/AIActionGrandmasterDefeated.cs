/*
 * Plays the boss defeat. It sets the "Summoning" trigger, teleports out, waits, then teleports
 * back in at the hovering position. After a second wait it tells the arena controller to end the
 * fight. Stop and the restart event cancel this sequence through StopAllCoroutines.
 */
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionGrandmasterDefeated : AIAction
{
    [Header("References")] 
    
    [SerializeField] private AIGrandmasterBoss _grandmasterWrapper;
    [SerializeField] private GrandmasterArenaController _arenaController;
    [SerializeField] private Animator _animator;
    
    [Header("Settings")]
    [SerializeField] private float _waitTimeToTeleport = 1;
    
    [SerializeField] private Transform _hoveringPosition;

    
    protected override void Initialization()
    {
        base.Initialization();
    }


    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            StartDefeated();
        }

        base.PerformAction();
    }

    public void Stop()
    {
        StopAllCoroutines();
    }

    private void StartDefeated()
    {
        _animator.SetTrigger("Summoning");
        StartCoroutine(Defeated_Coroutine());
    }


    private IEnumerator Defeated_Coroutine()
    {
        _grandmasterWrapper.Teleport(false);
        // Both waits use _waitTimeToTeleport, so with a value of 1 the fight ends 2 seconds after
        // the action starts.
        yield return new WaitForSeconds(_waitTimeToTeleport);
        _grandmasterWrapper.Teleport(true);
        
        transform.position = _hoveringPosition.position;
        
        yield return new WaitForSeconds(_waitTimeToTeleport);
        _arenaController.EndBossFight();
    }

    /// <summary>
    /// This override is empty and has no base call, so leaving the state neither runs the base exit
    /// logic nor stops the defeat coroutine.
    /// </summary>
    public override void OnExitState()
    {
    }

    protected void OnRestart()
    {
        StopAllCoroutines();
        Stop();
    }

    protected virtual void OnEnable()
    {
        _grandmasterWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _grandmasterWrapper.OnRestartEvent -= OnRestart;
    }
}
