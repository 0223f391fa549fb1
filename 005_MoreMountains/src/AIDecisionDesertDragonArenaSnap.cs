/*
 * Reports once that the player has entered this object's trigger while the arena dragon is
 * enabled. The physics callback sets a flag, and the next Decide call reads it and clears it, so
 * each entry fires one transition. Entering the state and a dragon restart both discard a pending
 * flag, so an entry that happened earlier cannot trigger a snap late.
 */
using UnityEngine;

using MoreMountains.CorgiEngine;

public class AIDecisionDesertDragonArenaSnap : MoreMountains.Tools.AIDecision
{
    [SerializeField]
    private AIDesertDragonArena _AIDesertDragonArena = default;
    private bool _snap;

    public override void Initialization()
    {
        _snap = false;
    }

    public override bool Decide()
    {
        return CheckPlayerTooClose();
    }

    protected bool CheckPlayerTooClose()
    {
        // The flag is read and cleared in one step, so one trigger entry yields exactly one true.
        if (_snap)
        {
            _snap = false;
            return true;
        }
        return false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Entries while the dragon is disabled are ignored and are not stored for later.
        if (!_AIDesertDragonArena.IsEnabled)
        {
            return;
        }

        BGCharacter _actualBGCharacter = collision.gameObject.GetComponent<BGCharacter>();
        if (_actualBGCharacter != null)
        {
            // Only characters typed as Player set the flag; other characters entering the trigger
            // do nothing.
            if (_actualBGCharacter.CharacterType == Character.CharacterTypes.Player)
            {
                _snap = true;
            }
        }
    }

    public override void OnEnterState()
    {
        _snap = false;
    }

    protected void OnRestart()
    {
        StopAllCoroutines();
        _snap = false;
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
