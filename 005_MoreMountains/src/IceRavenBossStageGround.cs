/*
 * Handles a stage floor that the stomping boss either lands on or breaks through. When a collider
 * with IceRavenBossStompedCollider enters, a sound plays. In stop-fall mode, the stomp ends and
 * the breaking-ground controller stops the fall. Otherwise, a non-last ground that has not broken
 * yet shows its impact effect, tells the controller to break it and hides itself. The two Enable
 * methods pick the mode, and Restart returns to stop-fall with the ground shown.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class IceRavenBossStageGround : MonoBehaviour
{
    [SerializeField] private BoxCollider2D _triggerCollider;
    [SerializeField] private GameObject _stageGroundObject;
    [SerializeField] private AIActionIceRavenStomped _iceRavenStomped;
    [SerializeField] private bool _lastStageGround;
    [SerializeField] private IceRavenStagesBeakingGroundController _stagesBreakingGroundController;
    [SerializeField] private GameObject _impactPFX;

    private bool _triggered;
    /// <summary>
    /// Starts true, so a stomp ends on this ground until EnableCollisionDetection clears the flag.
    /// </summary>
    private bool _stopFall = true;

    public void Restart()
    {
        _triggered = false;
        _stopFall = true;
        
        _triggerCollider.enabled = true;
        _stageGroundObject.SetActive(true);

        if (_impactPFX != null)
        {
            _impactPFX.SetActive(false);
        }
    }

    public void EnableCollisionDetection()
    {
        _triggerCollider.enabled = true;
        _stopFall = false;
    }

    public void EnableStopFallCollider()
    {
        _triggerCollider.enabled = true;
        _stopFall = true;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<IceRavenBossStompedCollider>())
        {
            // The sound is skipped when no SoundManager instance exists.
            if (PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound("raven_megastomped", this.gameObject);

            if (_stopFall)
            {
                _iceRavenStomped.EndStomp();
                _stagesBreakingGroundController.StopFall();
                _stopFall = true;
                return;
            }

            // Grounds marked last never break, and _triggered keeps a ground from breaking twice.
            if (!_lastStageGround && !_triggered)
            {
                _impactPFX.SetActive(true);
                _stagesBreakingGroundController.BreakStageGround();
                _stageGroundObject.SetActive(false);
                _triggered = true;
            }
        }
    }
}
