/*
 * A zone that starts the boss ice projectiles attack while the player is inside it. On enter, or
 * on stay if entry was blocked, it passes an optional start position and its difficulty to the
 * attack action and asks the boss to begin. Nothing starts while the boss is recovering or moving
 * into a projectile attack. Leaving the zone finishes the attack and re-arms it. Reset re-arms it
 * without finishing.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class RavenBossProjectilesAttackTrigger : MonoBehaviour
{
    [SerializeField] private AIActionRavenBossProjectilesAttack _aiActionRavenBossIceProjectilesAttack;
    [SerializeField] private AIIceRavenBoss _iceRavenBossWrapper;
    [SerializeField] private IceProjectilesDifficulty _difficulty;
    [SerializeField] private Transform _startPosition;
    private bool _triggered;


    public void Reset()
    {
        _triggered = false;
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
        // A blocked entry leaves _triggered false, so OnTriggerStay2D retries each physics step
        // until the boss is free.
        if (_triggered || _iceRavenBossWrapper.IsRecovering || _iceRavenBossWrapper.IsTransitionToProjectileAttack)
        {
            return;
        }
        
        Character character = collider.gameObject.GetComponent<Character>();

        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = true;

            // With no start position assigned, this trigger leaves the action's start position
            // unchanged.
            if (_startPosition != null)
            {
                _aiActionRavenBossIceProjectilesAttack.SetStartPosition(_startPosition.position);
            }

            _aiActionRavenBossIceProjectilesAttack.SetDifficulty(_difficulty);
            _iceRavenBossWrapper.StartIceProjectilesAttack();
        }
    }

    public void OnTriggerStay2D(Collider2D collider)
    {
        // Same checks as entry, so a player who was inside before the boss became available still
        // triggers the attack once.
        if (_triggered || _iceRavenBossWrapper.IsRecovering || _iceRavenBossWrapper.IsTransitionToProjectileAttack)
        {
            return;
        }
        
        Character character = collider.gameObject.GetComponent<Character>();

        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = true;

            if (_startPosition != null)
            {
                _aiActionRavenBossIceProjectilesAttack.SetStartPosition(_startPosition.position);
            }
            
            _aiActionRavenBossIceProjectilesAttack.SetDifficulty(_difficulty);
            _iceRavenBossWrapper.StartIceProjectilesAttack();
        }
    }

    public void OnTriggerExit2D(Collider2D collider)
    {
        // Only a zone that started the attack may finish it.
        if (!_triggered)
        {
            return;
        }
        
        Character character = collider.gameObject.GetComponent<Character>();

        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = false;
            _aiActionRavenBossIceProjectilesAttack.FinishAttack();
        }
    }
}
