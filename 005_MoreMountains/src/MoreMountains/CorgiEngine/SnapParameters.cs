using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Offset of an object from the tile grid it snaps to.
    /// </summary>
    public class SnapParameters : MonoBehaviour
    {
        public Vector2 Offset;
    }
}
