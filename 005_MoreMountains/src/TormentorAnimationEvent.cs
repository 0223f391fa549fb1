/*
 * Entry points for animation events. SmashImpact plays the impact sound and shakes the camera,
 * then spawns the charged smash wave. ShakeCameraOnImpact does only the sound and shake.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class TormentorAnimationEvent : MonoBehaviour
{
    [SerializeField] private AIActionTormentorChargedSmashAttack _chargedSmashAttack;
    [SerializeField] private AITormentorBoss _tormentorWrapper;
    public void SmashImpact()
    {
        ShakeCameraOnImpact();
        _chargedSmashAttack.SpawnSmashWave();
    }

    public void ShakeCameraOnImpact()
    {
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound("tormentor_charge_impact", this.gameObject);
        }

        _tormentorWrapper.CameraShake();
    }
}
