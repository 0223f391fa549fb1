/*
 * Passes a shadow-killed notification to the assigned AIIceRavenBoss, which must be set.
 */
using UnityEngine;

public class RavenBossInsideShadow : MonoBehaviour {
    public AIIceRavenBoss AIIceRavenBoss;
    
    public void NotifyShadowKilled() {
        AIIceRavenBoss.ShadowKilled();
    }
}
