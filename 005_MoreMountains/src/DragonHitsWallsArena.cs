/*
 * Shakes the camera with the ram preset whenever a collider carrying AIDesertDragonArena enters
 * this wall trigger.
 */
using UnityEngine;

public class DragonHitsWallsArena : MonoBehaviour
{
    [SerializeField]
    private Com.LuisPedroFonseca.ProCamera2D.ShakePreset _ramEndCamShakePreset;
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<AIDesertDragonArena>())
        {
            Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake(_ramEndCamShakePreset);
        }
    }
}
