/*
 * Repeatedly drops ground ice spikes under the brain's target while this state is active. Entering
 * the state starts one loop. Each pass spawns spikes at the target's x and z, at the ground height
 * given by SetGroundPosition, and then waits _coolDownTime seconds. Leaving the state or a wrapper
 * restart stops the loop and clears _isAttacking.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class AIActionRavenBossIceSpikesGroundAttack : AIAction
{
    [Header("References")]
    [SerializeField] private AIIceRavenBoss _iceRavenBossWrapper;
    [SerializeField] private GameObject _iceSpikesGroundPrefab;

    [Header("Settings")]
    [SerializeField] private float _coolDownTime = 5;

    private float _timeLengthTelegraphAttackTime = 1.0f;
    private float _timeLenghtModifier = 1f;
    private float _attackTimeLenght = 5;
    /// <summary>
    /// Only its y is used; until SetGroundPosition is called it is the zero vector, so spikes
    /// appear at height 0.
    /// </summary>
    private Vector3 _groundPosition;

    private bool _isAttacking;

    protected override void Initialization()
    {
        base.Initialization();      
    }

    public override void PerformAction()
    {
        if(CanPerformAction())
        {
            StartAttack();
        }
        base.PerformAction();
    }

    public void SetGroundPosition(Vector3 position)
    {
        _groundPosition = position; 
    }

    public void FinishAttack()
    {
        // Moving to Idle runs OnExitState, which ends the spawn loop.
        _brain.TransitionToState("Idle");
    }

    private void StartAttack()
    {
        // The flag stops repeated PerformAction calls during the state from starting a second
        // loop.
        if (_isAttacking)
            return;

        _isAttacking = true;
        StartCoroutine(Attack_Coroutine());
    }


    private IEnumerator Attack_Coroutine()
    {
        while (_isAttacking)
        {
            SpawnSpikes(GetPosition());
            yield return new WaitForSeconds(_coolDownTime);
        }
    }

    private void SpawnSpikes(Vector3 position)
    {
        GameObject go = BGSpawnSystem.GetNextObject(_iceSpikesGroundPrefab, false);
        // If the spawn system returns nothing, no spikes appear on that pass, but the loop still
        // waits and tries again.
        if (go)
        {
            Vector3 pos = position;
            go.transform.position = pos;
            go.gameObject.SetActive(true);
            // The object is placed and activated before SpawnAttack is called, and it must carry
            // an IceGroundSpikesAttack component.
            go.GetComponent<IceGroundSpikesAttack>().SpawnAttack();
        }
    }

    private Vector3 GetPosition()
    {
        // With the target at (4, 2, 1) and ground y -3, spikes spawn at (4, -3, 1).
        return new Vector3(_brain.Target.position.x, _groundPosition.y, _brain.Target.position.z);
    }

    public override void OnExitState()
    {
        base.OnExitState();
        StopAllCoroutines();
        _isAttacking = false; 
    }

    protected void OnRestart()
    {
        _change = 0;
        // Stops any running loop at once and clears the flag so the next action starts a new loop.
        StopAllCoroutines();
        _isAttacking = false; 
    }

    protected virtual void OnEnable()
    {
        _iceRavenBossWrapper.OnRestartEvent += OnRestart;

    }

    /// <summary>
    /// On Disable, we unsubscribe from the restart event
    /// </summary>
    protected virtual void OnDisable()
    {
        _iceRavenBossWrapper.OnRestartEvent -= OnRestart;
    }
}
