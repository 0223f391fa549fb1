/*
 * Stuns the dragon when a bomb projectile enters this trigger, exploding the bomb first; other
 * colliders are ignored.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class DesertDragonWeakSpot : MonoBehaviour
{
    [SerializeField]
    private AIDesertDragonArena _AIDesertDragonArena;
    
    public void OnTriggerEnter2D(Collider2D collision)
    {
        ProjectileBomb projectile = collision.gameObject.GetComponent<ProjectileBomb>();
        if (projectile)
        {
            projectile.Explode();
            _AIDesertDragonArena.Stun();
        }
    }
}
