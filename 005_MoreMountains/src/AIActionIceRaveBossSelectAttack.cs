using UnityEngine;

/// <summary>
/// An empty MonoBehaviour. It is not an AIAction, so no brain drives it.
/// </summary>
public class AIActionIceRaveBossSelectAttack : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
