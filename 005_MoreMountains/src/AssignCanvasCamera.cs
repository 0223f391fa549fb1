/*
 * Points the UI controller's canvas at a camera, first at the serialized one on Awake and later at
 * the main camera or at one the caller passes in.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class AssignCanvasCamera : MonoBehaviour
{
    public Camera camera;

    public void Awake()
    {
        PersistentSingleton<UIController>.Instance.AssignCanvasCamera(camera);
    }

    public void ChangeAssignedCamera()
    {
        // Camera.main looks up the camera tagged "MainCamera", so untagging this camera first
        // makes that lookup find a different camera.
        camera.tag = "Untagged";
        PersistentSingleton<UIController>.Instance.AssignCanvasCamera(Camera.main);
    }

    public void ChangeAssignedCamera(Camera camera)
    {
        PersistentSingleton<UIController>.Instance.AssignCanvasCamera(camera);
    }
}
