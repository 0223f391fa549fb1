/*
 * Notifies any TormentorEnergyShield whose collider enters or leaves this area. Colliders without
 * a shield are ignored.
 */
using UnityEngine;

public class TormentorArenaLightArea : MonoBehaviour
{
    public void OnTriggerEnter2D(Collider2D collision)
    {
        TormentorEnergyShield shield = collision.gameObject.GetComponent<TormentorEnergyShield>();
        if(shield != null)
        {
            shield.EnterLightArea();
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        TormentorEnergyShield shield = collision.gameObject.GetComponent<TormentorEnergyShield>();
        if (shield != null)
        {
            shield.ExitLightArea();
        }
    }
}
