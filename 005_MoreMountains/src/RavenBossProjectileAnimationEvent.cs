/*
 * Relays the projectile animation's event to RavenBossIceProjectileController, releasing its
 * waiting wave coroutine to spawn the next fan.
 */
using UnityEngine;

public class RavenBossProjectileAnimationEvent : MonoBehaviour {
    [SerializeField] private RavenBossIceProjectileController _ravenBossIceProjectileController;
    
    public void NotifySpawnProjectiles() {
        _ravenBossIceProjectileController.SpawnProjectileFromAnimationEvent();
    }
}
