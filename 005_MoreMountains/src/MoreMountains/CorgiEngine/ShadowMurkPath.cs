/*
 * Collects the direct children of this object, in hierarchy order, as path points in both the
 * editor and at runtime; the context menu entry rebuilds the list after the children change.
 */
using MoreMountains.Tools;
using UnityEngine;
using System.Collections.Generic;

namespace MoreMountains.CorgiEngine
{
    [ExecuteInEditMode]
    public class ShadowMurkPath : MonoBehaviour
    {
        [ReadOnly]
        public List<GameObject> PathPoints = new List<GameObject>();

        private void Start() {
            PathPoints.Clear();

            for (int i = 0; i < this.transform.childCount; i++) {
                PathPoints.Add(this.transform.GetChild(i).gameObject);
            }
        }

        [ContextMenu("Refresh Path")]
        public void RefreshPath() {
            this.Start();
        }
    }
}
