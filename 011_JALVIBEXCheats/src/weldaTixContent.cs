/*
 * Holds the two RectTransforms of one tab page: the root the canvas shows or hides, and the inner
 * parent that receives stacked controls and grows with them.
 */
using UnityEngine;

namespace JALVIBEX.Cheats
{
    public class weldaTixContent : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_RectTransform = null;

        [SerializeField]
        private RectTransform m_ContentParent = null;

        public RectTransform RectTransform
        {
            get { return m_RectTransform; }
        }

        public RectTransform ContentParent
        {
            get { return m_ContentParent; }
        }
    }
}
