/*
 * Resets the boss's top phase when the player's Character enters this trigger, but only while
 * AIIceRavenBoss reports the top phase. Colliders without a player Character are ignored.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class RavenBossTopStageReset : MonoBehaviour {
    [SerializeField] private AIIceRavenBoss _iceRavenBossWrapper;

    public void OnTriggerEnter2D(Collider2D collider) {
        if (!_iceRavenBossWrapper.IsTopPhase) return;
        
        Character character = collider.gameObject.GetComponent<Character>();
        if (character != null && character.CharacterType == Character.CharacterTypes.Player) {
            _iceRavenBossWrapper.ResetTopPhase();
        }
        
    }
}
