/*
 * Each frame drives a SpriteCycle's wrapped horizontal scroll and this object's local height from
 * a target, by default the main camera.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteCycle))]
public class SpriteCycleParallax : MonoBehaviour
{
    public Transform target;
    public Vector2 factor;

    SpriteCycle spriteCicle;

    void Awake()
    {
        spriteCicle = GetComponent<SpriteCycle>();
    }

    void Start()
    {
        if (!target && Camera.main)
        {
            target = Camera.main.transform;
        }
    }

    void Update()
    {
        if (target && spriteCicle)
        {
            // With factor (0.5, 0.1) and the target at (20, 10), the scroll becomes 10 and the
            // local y becomes 1.
            spriteCicle.position = target.position.x * factor.x;

            Vector3 localPosition = transform.localPosition;
            localPosition.y = target.position.y * factor.y;
            transform.localPosition = localPosition;
        }
    }
}
