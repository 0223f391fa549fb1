/*
 * A zone that starts the boss wind gash attack while the player is inside it. On enter, or on stay
 * if entry was blocked, it gives the action a camp position and wind axis and asks the boss to
 * start. Nothing starts while the boss is recovering or moving into a projectile attack. Leaving
 * the zone finishes the attack and re-arms the zone.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class RavenBossWindAttackTrigger : MonoBehaviour
{
    /// <summary>
    /// The axis handed to the wind gash action with each attack this zone starts.
    /// </summary>
    public enum WindDirection
    {
        Horizontal,
        Vertical
    }
    
    [SerializeField] private Transform _campPosition;
    [SerializeField] private AIActionRavenBossWindGashAttack _aiActionRavenBossWindGashAttack;
    [SerializeField] private AIIceRavenBoss _iceRavenBossWrapper;
    [SerializeField] private WindDirection _windDirection;
    private bool _triggered;
    
    /// <summary>
    /// Re-arms without finishing any attack. Unity also calls a method with this name when the
    /// component is reset in the editor.
    /// </summary>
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
        
        Character character = collision.gameObject.GetComponent<Character>();
        
        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = true;
            _aiActionRavenBossWindGashAttack.SetCampPosition(_campPosition.position);
            _aiActionRavenBossWindGashAttack.SetWindDirection(_windDirection);
            _iceRavenBossWrapper.StartWindGashAttack();
        }
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        // The stay callback retries the start every physics step while the boss is busy, then sets
        // _triggered so it starts only once.
        if (_triggered || _iceRavenBossWrapper.IsRecovering || _iceRavenBossWrapper.IsTransitionToProjectileAttack)
        {
            return;
        }
        
        Character character = collision.gameObject.GetComponent<Character>();
        
        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = true;
            _aiActionRavenBossWindGashAttack.SetCampPosition(_campPosition.position);
            _aiActionRavenBossWindGashAttack.SetWindDirection(_windDirection);
            _iceRavenBossWrapper.StartWindGashAttack();
        }
    }
    
    public void OnTriggerExit2D(Collider2D collision)
    {
        // Exit finishes the attack only if this zone started it.
        if (!_triggered)
        {
            return;
        }
        
        Character character = collision.gameObject.GetComponent<Character>();

        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = false;
            _aiActionRavenBossWindGashAttack.FinishAttack();
        }
    }
}
