/*
 * Spins the object about its local up axis, unaffected by Time.timeScale.
 */
using UnityEngine;

public class SpinCube : MonoBehaviour
{    
    public float speed = 10.0f;

    void Update()
    {                
        transform.Rotate(Vector3.up, speed * Time.unscaledDeltaTime);
    }
}
