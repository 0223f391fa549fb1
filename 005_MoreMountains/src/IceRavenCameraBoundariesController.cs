/*
 * Switches which camera-boundary GameObjects are active during the ice raven fight. There is one
 * set for the top phase, one set per stage that is active on its own, and two influence sets that
 * follow the top-phase toggle. Every public method only calls SetActive on the serialized
 * references, so all seven must be assigned before any call.
 */
using UnityEngine;

public class IceRavenCameraBoundariesController : MonoBehaviour {
    [Header("References")] 
    [SerializeField] private GameObject _topPhaseCameraBoundaries;
    [SerializeField] private GameObject _stage1CameraBoundaries;
    [SerializeField] private GameObject _stage2CameraBoundaries;
    [SerializeField] private GameObject _stage3CameraBoundaries;
    [SerializeField] private GameObject _stage4CameraBoundaries;
    [SerializeField] private GameObject _stage2CameraInfluenceBoundaries;
    [SerializeField] private GameObject _stage3CameraInfluenceBoundaries;
        
    /// <summary>
    /// Restores the starting layout: the top-phase and stage 1 boundaries on, and stages 2 to 4
    /// off. The two influence boundaries keep whatever state EnableTopPhaseBoundaries last gave
    /// them.
    /// </summary>
    public void Reset() {
        _topPhaseCameraBoundaries.SetActive(true);
        _stage1CameraBoundaries.SetActive(true);
        _stage2CameraBoundaries.SetActive(false);
        _stage3CameraBoundaries.SetActive(false);
        _stage4CameraBoundaries.SetActive(false);
    }

    /// <summary>
    /// Sets the top-phase boundaries and both influence boundaries to the same value, so after this
    /// call all three share one state.
    /// </summary>
    public void EnableTopPhaseBoundaries(bool enabled) {
        _topPhaseCameraBoundaries.SetActive(enabled);
        _stage2CameraInfluenceBoundaries.SetActive(enabled);
        _stage3CameraInfluenceBoundaries.SetActive(enabled);
    }

    /// <summary>
    /// The stage is zero-based: 0 turns on the stage 1 boundaries and 3 turns on stage 4, and each
    /// case switches the other three off. Any other value changes nothing.
    /// </summary>
    public void EnableStageBoundaries(int stage) {
        switch (stage) {
            case 0:
                _stage1CameraBoundaries.SetActive(true);
                _stage2CameraBoundaries.SetActive(false);
                _stage3CameraBoundaries.SetActive(false);
                _stage4CameraBoundaries.SetActive(false);
                break;
            case 1:
                _stage1CameraBoundaries.SetActive(false);
                _stage2CameraBoundaries.SetActive(true);
                _stage3CameraBoundaries.SetActive(false);
                _stage4CameraBoundaries.SetActive(false);
                break;
            case 2:
                _stage1CameraBoundaries.SetActive(false);
                _stage2CameraBoundaries.SetActive(false);
                _stage3CameraBoundaries.SetActive(true);
                _stage4CameraBoundaries.SetActive(false);
                break;
            case 3:
                _stage1CameraBoundaries.SetActive(false);
                _stage2CameraBoundaries.SetActive(false);
                _stage3CameraBoundaries.SetActive(false);
                _stage4CameraBoundaries.SetActive(true);
                break;
        }
    }
}
