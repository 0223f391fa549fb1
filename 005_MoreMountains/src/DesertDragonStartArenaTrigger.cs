/*
 * Starts the arena once. The first Player-type character to enter the box sets triggered, hides
 * the trigger and asks the arena controller to spawn the dragon. Restart reactivates the object
 * and clears the flag, so the next entry starts the fight again.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class DesertDragonStartArenaTrigger : MonoBehaviour
{
    [SerializeField]
    private BoxCollider2D _boxCollider;

    Character _player;

    private bool triggered = false;
    
    private void awake()
    {
        if (_boxCollider == null)
        {
            _boxCollider = GetComponent<BoxCollider2D>();
        }
    }
    
    /// <summary>
    /// Non-character colliders and non-player characters are ignored; hiding the object also stops
    /// further trigger callbacks until Restart.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (triggered)
        {
            return;
        }
        // if the object that enters the trigger is a character we handle it
        Character collidingCharacter = collision.GetComponent<Character>();
        if ((collidingCharacter != null) && (collidingCharacter.CharacterType == Character.CharacterTypes.Player))
        {
            if (!triggered)
            {
                triggered = true;
            }
            this.gameObject.SetActive(false);
            DesertDragonArenaController.Instance.SpawnInStage();
        }
    }

    public void Restart()
    {
        Debug.Log("RESTART TRIGGER");
        this.gameObject.SetActive(true);
        triggered = false;
    }
}
