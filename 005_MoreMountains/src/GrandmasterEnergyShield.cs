/*
 * Makes any ProjectileBomb that touches the shield explode, whether the contact comes as a solid
 * collision or as a trigger overlap. The collision path also logs the other object's name.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class GrandmasterEnergyShield : MonoBehaviour
{
   public void OnCollisionEnter2D(Collision2D collision)
   {
      Debug.Log("collision with " + collision.collider.gameObject.name);
      ProjectileBomb bomb = collision.collider.gameObject.GetComponent<ProjectileBomb>();
      if (bomb)
      {
         bomb.Explode();
      }
   }
   
   public void OnTriggerEnter2D(Collider2D collider)
   {
      ProjectileBomb bomb = collider.gameObject.GetComponent<ProjectileBomb>();
      if (bomb )
      {
         bomb.Explode();
      }
   }
}
