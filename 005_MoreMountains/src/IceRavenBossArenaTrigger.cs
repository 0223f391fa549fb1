/*
 * Starts the boss intro once. The first Player character entering the trigger deactivates this
 * object and plays the arena intro cutscene, and Restart re-arms it.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class IceRavenBossArenaTrigger : MonoBehaviour
{
    [SerializeField] private BoxCollider2D _boxCollider;

    private Character _player;

    private bool triggered;

    private void awake()
    {
        if(_boxCollider == null)
        {
            _boxCollider = GetComponent<BoxCollider2D>();
        }
    }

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

            // Deactivating the object stops further trigger callbacks until Restart reactivates
            // it.
            this.gameObject.SetActive(false);

            Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.RavenKingArenaIntro);
        }
    }

    public void Restart()
    {
        gameObject.SetActive(true);
        triggered = false;
    }
}
