/*
 * A zone that starts the boss ice spikes wave attack while the player is inside it. On enter, or
 * on stay if entry was skipped, it hands the camp position, wave points and direction to the
 * attack action and asks the boss to start. Nothing starts while the boss is recovering or moving
 * into a projectile attack. Leaving the zone finishes the attack and re-arms it.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class RavenBossIceSpikesWaveTrigger : MonoBehaviour
{
    [SerializeField] private Transform _campPosition;
    [SerializeField] private AIActionRavenBossIceSpikesWaveAttack _aiActionRavenBossIceSpikesWaveAttack;
    [SerializeField] private AIIceRavenBoss _iceRavenBossWrapper;
    [SerializeField] private Transform[] _waveSequencePoints;
    [SerializeField] private bool _attackRightDirection = true;
    private bool _triggered;
    /// <summary>
    /// Re-arms without finishing the attack. Unity also calls a method with this name when the
    /// component is reset in the Inspector.
    /// </summary>
    public void Reset()
    {
        _triggered = false;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Blocked calls leave _triggered false, so the stay callback can retry once the boss is
        // free.
        if (_triggered || _iceRavenBossWrapper.IsRecovering || _iceRavenBossWrapper.IsTransitionToProjectileAttack)
        {
            return;
        }
        
        Character character = collision.gameObject.GetComponent<Character>();

        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = true;
            _aiActionRavenBossIceSpikesWaveAttack.SetCampPosition(_campPosition.position);
            _aiActionRavenBossIceSpikesWaveAttack.SetWaveAttackSettings(_waveSequencePoints, _attackRightDirection);
            _iceRavenBossWrapper.StartIceSpikesWaveAttack();
        }
    }

    /// <summary>
    /// The stay callback repeats the entry logic every physics step, so a player already inside
    /// when the boss finishes recovering still starts the attack.
    /// </summary>
    public void OnTriggerStay2D(Collider2D collision)
    {
        if (_triggered || _iceRavenBossWrapper.IsRecovering || _iceRavenBossWrapper.IsTransitionToProjectileAttack)
        {
            return;
        }
        
        Character character = collision.gameObject.GetComponent<Character>();

        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = true;
            _aiActionRavenBossIceSpikesWaveAttack.SetCampPosition(_campPosition.position);
            _aiActionRavenBossIceSpikesWaveAttack.SetWaveAttackSettings(_waveSequencePoints, _attackRightDirection);
            _iceRavenBossWrapper.StartIceSpikesWaveAttack();
        }
    }
    
    public void OnTriggerExit2D(Collider2D collision)
    {
        // Exit is ignored unless this zone started the attack, so it never finishes an attack
        // begun elsewhere.
        if (!_triggered)
        {
            return;
        }
        
        Character character = collision.gameObject.GetComponent<Character>();

        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = false;
            _aiActionRavenBossIceSpikesWaveAttack.FinishAttack();
        }
    }
}
