/*
 * Disables the assigned Object's Collider2D when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class DisableCollider : MonoBehaviour {

    public GameObject Object;

    public virtual void OnTriggerEnter2D (Collider2D collider) {
        if (collider.tag == "Player") {
            Object.GetComponent<Collider2D> ().enabled = false;
        }

    }

}
