/*
 * Checks whether an animator has a parameter with the given name and type.
 */
using System.Linq;
using UnityEngine;

public static class AnimatorExtension
{
 public static bool HasParameterOfType(this Animator self, string name, AnimatorControllerParameterType type)
 {
     // A null animator returns false instead of throwing.
     if (null == self)
         return false;
     return self.parameters.Any(x => x.type == type && x.name == name);
 }
}
