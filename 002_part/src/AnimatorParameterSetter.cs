using UnityEngine;
using System.Collections.Generic;

// If you dynamically generate a model with instantiate & want to set the animator's - animator parameters at runtime (such as
// wanting to set a model with full animator parameters but no mecanim animation blend tree...)
// you can attatch this script and populate it. Great for "non-standard" animations from plugins like 3Dcoat, etc..

[RequireComponent(typeof(Animator))]
public class AnimatorParameterOverridesHelper : MonoBehaviour
{
    [SerializeField]
    List<AnimatorParameterOverride> m_Parameters;

    Animator m_Animator;
    
    /// <summary>
    /// Applies the listed values once in Awake, before any Start runs, so other scripts see them
    /// from their first frame.
    /// </summary>
    void Awake()
    {
        m_Animator = GetComponent<Animator>();

        if (m_Animator != null)
        {
            foreach (var param in m_Parameters)
            {
                // Only the value field that matches the type is read; the others are ignored.
                // Types not listed in the switch do nothing.
                switch (param.type)
                {
                    case AnimatorControllerParameterType.Bool:
                        m_Animator.SetBool(param.name, param.boolValue);
                        break;
                    case AnimatorControllerParameterType.Trigger:
                        // A false trigger clears any pending trigger rather than leaving it as it
                        // was.
                        if (param.triggerValue)
                        {
                            m_Animator.SetTrigger(param.name);
                        }
                        else
                        {
                            m_Animator.ResetTrigger(param.name);
                        }
                        break;
                    case AnimatorControllerParameterType.Float:
                        m_Animator.SetFloat(param.name, param.floatValue);
                        break;
                    case AnimatorControllerParameterType.Int:
                        m_Animator.SetInteger(param.name, param.intValue);
                        break;
                }
            }
        }
    }
    
}

/// <summary>
/// Each entry's name must match a parameter on the Animator controller.
/// </summary>
[System.Serializable]
public class AnimatorParameterOverride
{
    public string name;
    public AnimatorControllerParameterType type;
    public bool boolValue;
    public bool triggerValue;
    public float floatValue;
    public int intValue;
}
