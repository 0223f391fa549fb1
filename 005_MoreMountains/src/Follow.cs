/*
 * Keeps this object at the target's position plus offset after other updates, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Follow : MonoBehaviour {

    public Transform target;

    public Vector3 offset;

    void LateUpdate()
    {
        if(target)
        {
            this.transform.position = target.position + offset;
        }
    }

}
