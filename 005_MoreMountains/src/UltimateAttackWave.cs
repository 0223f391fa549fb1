/*
 * Deactivates its own game object when a collider carrying a player-type Character enters its
 * trigger; colliders without a Character component are ignored.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class UltimateAttackWave : MonoBehaviour
{
    public void OnTriggerEnter2D(Collider2D collision)
    {
        Character character = collision.GetComponent<Character>();

        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            gameObject.SetActive(false);
        }
    }
}
