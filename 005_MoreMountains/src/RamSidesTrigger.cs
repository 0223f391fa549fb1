/*
 * One-shot side trigger. When the player enters or lingers here while the boss can ram, it starts
 * a ram in this side's _rightBound direction and deactivates itself until Restart.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class RamSidesTrigger : MonoBehaviour
{

    [SerializeField] private AITormentorBoss _tormentorWrapper;
    /// <summary>
    /// Passed to StartRamAttack as the direction flag.
    /// </summary>
    [SerializeField] private bool _rightBound;

    private bool _triggered;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (_triggered || !_tormentorWrapper.CanRamAttack() || !_tormentorWrapper.IsEnabled)
        {
            return;
        }

        Character character = collision.GetComponent<Character>();
        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = true;
            _tormentorWrapper.StartRamAttack(_rightBound);

            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Repeats the enter check each frame. A player already inside when the boss reaches
    /// ChasePlayer still triggers the ram.
    /// </summary>
    public void OnTriggerStay2D(Collider2D collision)
    {
        if (_triggered || !_tormentorWrapper.CanRamAttack() || !_tormentorWrapper.IsEnabled)
        {
            return;
        }

        Character character = collision.gameObject.GetComponent<Character>();
        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            _triggered = true;
            _tormentorWrapper.StartRamAttack(_rightBound);

            this.gameObject.SetActive(false);
        }
    }

    public void Restart()
    {
        this.gameObject.SetActive(true);
        _triggered = false;
    }
}
