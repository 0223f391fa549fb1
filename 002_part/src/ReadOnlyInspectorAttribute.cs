using UnityEngine;

/// <summary>
/// In order to make a script field - read-only in the inspector. 
/// Works with the ReadOnlyInspectorAttributeDrawer script in an editor folder
/// </summary>
public class ReadOnlyInspectorAttribute : PropertyAttribute
{
}
