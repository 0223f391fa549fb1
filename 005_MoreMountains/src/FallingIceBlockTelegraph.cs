/*
 * Every frame, moves this object to the top edge of the game camera's view and leaves its x and z
 * untouched.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class FallingIceBlockTelegraph : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        GameObject player = LevelManager.Instance.Players[0].gameObject;
        
        float orthographicSize = BGLevelManager.Instance.Camera2d.GameCamera.orthographicSize;
        Vector3 cameraPosition = BGLevelManager.Instance.Camera2d.GameCamera.transform.position;

        // Orthographic size is half the view height, so camera y plus size is the top edge. For
        // example, camera y 10 with size 5 gives y 15.
        transform.position = new Vector3(transform.position.x, cameraPosition.y + orthographicSize,
            transform.position.z);
    }
}
