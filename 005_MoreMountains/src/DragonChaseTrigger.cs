/*
 * Trigger volume that starts a chase stage the first time a player Character enters it. The
 * triggered flag latches on that entry, and only Restart, called by DragonChaseController after a
 * player death, clears it. Each listed stage value is forwarded to SpawnInStage; any other value
 * starts nothing but still latches the flag.
 */
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class DragonChaseTrigger : MonoBehaviour
{
    [SerializeField] private DragonChaseStage _chaseStage;
    [SerializeField] private BoxCollider2D _boxCollider;
    
    private Character _player;
    
    private bool triggered;

    private void awake()
    {
        if (_boxCollider == null)
        {
            _boxCollider = GetComponent<BoxCollider2D>();
        }
    }

    public void Restart()
    {
        triggered = false;
    }

    /// <summary>
    /// Colliders without a Character, or with a non-player Character, leave the trigger armed.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (triggered) return;

        var player = collision.GetComponent<Character>();

        if (player != null)
        {
            if (player.CharacterType == Character.CharacterTypes.Player)
            {
                if (!triggered)
                {
                    triggered = true;
                }
                switch (_chaseStage)
                {
                    case DragonChaseStage.stage1:
                        DragonChaseController.Instance.SpawnInStage(_chaseStage);
                        break;
                    case DragonChaseStage.stage2:
                        DragonChaseController.Instance.SpawnInStage(_chaseStage);
                        break;
                    case DragonChaseStage.stage3:
                        DragonChaseController.Instance.SpawnInStage(_chaseStage);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
