/*
 * Pushes the first Rigidbody2D found on this object or its children sideways by Force whenever a
 * collider tagged Player enters the trigger.
 */
using UnityEngine;

public class FlowerPot : MonoBehaviour
{
    public float Force;

    private Rigidbody2D _rg2D;

    private void Start()
    {
        _rg2D = GetComponentInChildren<Rigidbody2D>();
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            AddForce();
        }
    }

    public void AddForce()
    {
        // Looked up again here in case AddForce runs before Start has found the body.
        if(_rg2D == null)
        {
            _rg2D = GetComponentInChildren<Rigidbody2D>();
        }

        if (_rg2D)
        {
            _rg2D.AddForce(new Vector2(Force, 0));
        }
    }
}
