/*
 * One-shot trigger. The first player entry deactivates it and darkens the arena through
 * SetArenaBeforeFight. Restart re-arms it and makes it visible again.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class TormentorArenaDarknessTrigger : MonoBehaviour
{
    [SerializeField] private TormentorArenaController _arenaController;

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
            _arenaController.SetArenaBeforeFight();
        }
    }

    public void Restart()
    {
        this.gameObject.SetActive(true);
        triggered = false;
    }
}
