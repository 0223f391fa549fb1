/*
 * UniqueId holds a string id for a scene object and flags choosing what to save about it, such as
 * active state, position, health and ammo.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Marker attribute with no members; it only tags the uniqueId field.
    /// </summary>
    public class UniqueIdentifierAttribute : PropertyAttribute
    {
    }

    public class UniqueId : MonoBehaviour
    {
        [UniqueIdentifierAttribute] public string uniqueId;
        public bool SavePosition;
        public bool SaveHealth;
        public bool SaveAmmo;
        public UnityEvent GameStateEvent;

        private System.Guid _guid;

        /// <summary>
        /// Replaces any existing id with a new random GUID in Guid.ToString's default 36-character
        /// hyphenated form.
        /// </summary>
        public void Generate()
        {
            _guid = Guid.NewGuid();
            uniqueId = _guid.ToString();
        }

        [Space(10f)] [Header("Save Parameters")]
        public bool SaveActiveState = true;
    }
}
