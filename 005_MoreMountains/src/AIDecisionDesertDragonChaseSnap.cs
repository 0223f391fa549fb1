/*
 * Reports once that the player has entered this object's trigger while the chase dragon is
 * enabled. OnTriggerEnter2D sets the flag and Decide consumes it, returning true for a single
 * evaluation. Entering the state clears any pending flag.
 */
using UnityEngine;

using MoreMountains.CorgiEngine;

public class AIDecisionDesertDragonChaseSnap : MoreMountains.Tools.AIDecision
{
    [SerializeField]
    private AIDesertDragonChase _AIDesertDragonChase = default;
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
        // Consuming the flag here means one player entry produces one transition, however often
        // Decide is polled.
        if (_snap)
        {
            _snap = false;
            return true;
        }
        return false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Contacts made while the chase dragon is disabled are dropped, not queued.
        if (!_AIDesertDragonChase.IsEnabled)
        {
            return;
        }

        BGCharacter _actualBGCharacter = collision.gameObject.GetComponent<BGCharacter>();
        if (_actualBGCharacter != null)
        {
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
        // Stops coroutines on this component and drops any pending snap.
        StopAllCoroutines();
        _snap = false;
    }

    protected virtual void OnEnable()
    {
    }
    protected virtual void OnDisable()
    {
    }
}
