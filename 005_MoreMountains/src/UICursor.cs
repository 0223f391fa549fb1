/*
 * Makes this object follow the last target passed to MoveTo each frame, and hides it only when
 * Hide names that same target.
 */
using UnityEngine;

public class UICursor : MonoBehaviour
{
    private Transform _highlightedObjectTransform = null;

    protected void Update()
    {
        if (_highlightedObjectTransform)
        {
            transform.position = _highlightedObjectTransform.position;
        }
    }

    public void MoveTo(GameObject go)
    {
        gameObject.SetActive(true);
        _highlightedObjectTransform = go.transform;
    }

    public void Hide(GameObject go)
    {
        if (_highlightedObjectTransform == go.transform)
        {
            gameObject.SetActive(false);
        }
    }
}
