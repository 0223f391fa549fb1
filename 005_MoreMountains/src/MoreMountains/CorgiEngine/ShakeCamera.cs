/*
 * Triggers a ProCamera2D shake with the assigned preset and does nothing when no preset is set.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

namespace MoreMountains.CorgiEngine {
public class ShakeCamera : MonoBehaviour
{
    public ShakePreset CameraShakePreset;

    public void Shake() {
        if (CameraShakePreset) {
            ProCamera2DShake.Instance.Shake(CameraShakePreset);
        }
    }
}
}
