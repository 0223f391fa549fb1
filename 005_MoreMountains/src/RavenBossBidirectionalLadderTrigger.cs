/*
 * Starts the boss's bidirectional ladder attack when the player is inside this trigger, and
 * finishes it when the player leaves. The enter and stay handlers share the same guard. A player
 * who is already inside when the boss stops recovering, or stops transitioning to the projectile
 * attack, still starts the attack on the next physics step. _triggered limits it to one start per
 * visit.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class RavenBossBidirectionalLadderTrigger : MonoBehaviour
{
    [SerializeField] private AIIceRavenBoss _iceRavenBossWrapper;
    [SerializeField] private AIActionRavenBossOnBiLadderAttack _aiActionRavenBossBiLadderAttack;
    [SerializeField] private AIActionRavenBossProjectilesAttack _aiActionRavenProjectilesAttack;
    [SerializeField] private IceProjectilesDifficulty _difficulty;
    /// <summary>
    /// Set when the attack starts; cleared on the player's exit or by Reset through the boss's
    /// OnRestartEvent.
    /// </summary>
    private bool _triggered;
    
    public void Reset()
    {
        _triggered = false;
    }
    
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (_triggered || _iceRavenBossWrapper.IsRecovering || _iceRavenBossWrapper.IsTransitionToProjectileAttack)
        {
            return;
        }
        
        var character = collision.gameObject.GetComponent<Character>();
        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = true;
            // The difficulty reaches the projectile action before the state change starts the
            // attack.
            _aiActionRavenProjectilesAttack.SetDifficulty(_difficulty);
            _iceRavenBossWrapper.StartBidirectionalLadderAttack();
        }
        
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        if (_triggered || _iceRavenBossWrapper.IsRecovering || _iceRavenBossWrapper.IsTransitionToProjectileAttack)
        {
            return;
        }
        
        var character = collision.gameObject.GetComponent<Character>();
        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = true;
            _aiActionRavenProjectilesAttack.SetDifficulty(_difficulty);
            _iceRavenBossWrapper.StartBidirectionalLadderAttack();
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        // Exits with no attack started do nothing, so FinishAttack is only called for an attack
        // this trigger began.
        if(!_triggered) { return; }
        
        var character = collision.gameObject.GetComponent<Character>();
        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = false;
            _aiActionRavenBossBiLadderAttack.FinishAttack();
        }
        
        
    }

    /// <summary>
    /// Reset is tied to the boss's restart only while this component is enabled.
    /// </summary>
    public void OnEnable()
    {
        _iceRavenBossWrapper.OnRestartEvent += Reset;
    }

    public void OnDisable()
    {
        _iceRavenBossWrapper.OnRestartEvent -= Reset;
    }


}
