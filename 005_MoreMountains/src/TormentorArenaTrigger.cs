/*
 * One-shot trigger. The first player entry deactivates it and spawns the boss through
 * SpawnInStage. Restart re-arms it for another attempt.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class TormentorArenaTrigger : MonoBehaviour
{
    [SerializeField] private TormentorArenaController _tormentorArenaController;

    private bool triggered;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (triggered)
        {
            return;
        }

        Character character = collision.GetComponent<Character>();

        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            if (!triggered)
            {
                triggered = true;
            }

            this.gameObject.SetActive(false);
            _tormentorArenaController.SpawnInStage();
        }
    }

    public void Restart()
    {
        this.gameObject.SetActive(true);
        triggered = false;
    }
}
