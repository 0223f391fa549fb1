/*
 * Keeps the selected item of a vertical scroll list in view by mapping its height within the
 * content to the ScrollRect's normalized vertical position every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollableDropdown : MonoBehaviour
{
    private Vector3[] m_SelectedCorners = new Vector3[4];
    private Vector3[] m_ContentCorners = new Vector3[4];

    ScrollRect m_ScrollRect;

    void Update()
    {
        // The ScrollRect is fetched lazily; RequireComponent guarantees one exists on this object.
        if (!m_ScrollRect)
            m_ScrollRect = GetComponent<ScrollRect>();

        GameObject current = UIView.UnityEventSystem.currentSelectedGameObject;

        RectTransform currentRectTransform = null;

        if (current)
            currentRectTransform = current.GetComponent<RectTransform>();

        // Acts only when the selected element lies under the scroll content, so selecting
        // elsewhere leaves the scroll position untouched.
        if (currentRectTransform != null && currentRectTransform.IsChildOf(m_ScrollRect.content))
        {
            currentRectTransform.GetWorldCorners(m_SelectedCorners);
            m_ScrollRect.content.GetWorldCorners(m_ContentCorners);

            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right. Index 1 is the
            // selection's top edge, and indices 0 and 1 of the content are its bottom and top.
            float selectionMinY = m_SelectedCorners[1].y;
            float viewportMaxY = m_ContentCorners[0].y;
            float viewportMinY = m_ContentCorners[1].y;

            // Fraction of the way down the content at which the selection's top sits. Example:
            // content top 100, bottom -300, selection top 0 gives (0-100)/(-300-100) = 0.25.
            float relativeDistance = (selectionMinY - viewportMinY) / (viewportMaxY - viewportMinY);
            // A normalized position of 1 is the top, so the fraction is inverted. Clamping keeps
            // edge items within [0,1]; 0.25 gives 0.75.
            m_ScrollRect.verticalNormalizedPosition = 1-Mathf.Clamp01(relativeDistance);
        }
    }
}
