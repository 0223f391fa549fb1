/*
 * Manages the breakable ground of each boss stage and the camera shakes that go with it. Grounds
 * are armed one at a time by stage index and restarted all together, and breaking the ground or
 * stopping a fall each plays its own ProCamera2D shake preset.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class IceRavenStagesBeakingGroundController : MonoBehaviour {
    [SerializeField] private IceRavenBossStageGround[] _stagesGrounds;
        
    [SerializeField]
    private ShakePreset _cameraShakeBreakGroundPreset;
    [SerializeField]
    private ShakePreset _cameraShakeStopFallPreset;
        
    /// <summary>
    /// The stage indexes the array directly, so it must lie between 0 and length minus one.
    /// </summary>
    public void EnableBreakableGround(int stage) {
        _stagesGrounds[stage].EnableCollisionDetection();
    }

    public void Restart() {
        for (int i = 0; i < _stagesGrounds.Length; i++) {
            _stagesGrounds[i].Restart();
        }
    }

    public void BreakStageGround() {
        ProCamera2DShake.Instance.Shake(_cameraShakeBreakGroundPreset);
    }

    public void StopFall() {
        ProCamera2DShake.Instance.Shake(_cameraShakeStopFallPreset);
    }
}
