/*
 * A persistent singleton that holds a list of session attribute definitions filled in through the
 * Unity inspector. Each definition gives an attribute's name, type and maximum size.
 * AttributeDefinitions has only a getter, and it returns the stored list itself.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using JALVIBEX.ExtendedMonoBehaviours;

using JALVIBEX.Galaxy;

namespace JALVIBEX.ConsoleManagers.PS4
{
    public class PS4SessionAttributesDefinitions : MonoBehaviourSingletonPersistent<PS4SessionAttributesDefinitions>
    {
        [SerializeField]
        List<PS4SessionAttribute> m_AttributeDefinitions = new List<PS4SessionAttribute>();

        public List<PS4SessionAttribute> AttributeDefinitions { get { return m_AttributeDefinitions; } }
    }

    /// <summary>
    /// Define a session attribute
    /// </summary>
    [Serializable]
    public class PS4SessionAttribute
    {
        public string m_AttributeName;
        public PS4SessionAttributeType m_AttributeType;
        public PS4SessionAttributeMaxSize m_MaxSizeBytes;
    }
}
