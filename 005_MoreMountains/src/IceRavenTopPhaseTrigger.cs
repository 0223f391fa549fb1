/*
 * Starts the boss's top phase when the player's Character enters or stays in this trigger, unless
 * the boss is transitioning to its projectile attack. Once it fires, _triggered blocks further
 * starts until Reset clears it.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class IceRavenTopPhaseTrigger : MonoBehaviour {
    [SerializeField] private AIIceRavenBoss _iceRavenWrapper;

    public bool _triggered;
    
    public void Reset() {
        _triggered = false;
    }
    
    public void OnTriggerEnter2D(Collider2D collider) {
        if (_triggered || _iceRavenWrapper.IsTransitionToProjectileAttack) return;
        
        Character character = collider.GetComponent<Character>();
        if (character != null && character.CharacterType == Character.CharacterTypes.Player) {
            if (!_triggered) {
                _triggered = true;
            }
            
            _iceRavenWrapper.TriggerTopPhase();
        }
    }
    
    /// <summary>
    /// Repeating the check on stay lets a player who is already inside start the phase once the
    /// projectile transition ends, because enter fires only once per entry.
    /// </summary>
    public void OnTriggerStay2D(Collider2D collider) {
        if (_triggered || _iceRavenWrapper.IsTransitionToProjectileAttack) return;
        
        Character character = collider.GetComponent<Character>();
        if (character != null && character.CharacterType == Character.CharacterTypes.Player) {
            if (!_triggered) {
                _triggered = true;
            }
            
            _iceRavenWrapper.TriggerTopPhase();
        }
    }
}
