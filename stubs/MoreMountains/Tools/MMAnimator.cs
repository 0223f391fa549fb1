// Stand-in for MoreMountains Tools' MMAnimator: Animator helpers that set a parameter (only when it exists / is registered, for the checked forms).
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
	public static class MMAnimator
	{
		/// <summary>True if the animator has a parameter of this name and type.</summary>
		public static bool HasParameterOfType(this Animator self, string name, AnimatorControllerParameterType type)
		{
			if (self == null || string.IsNullOrEmpty(name))
			{
				return false;
			}
			AnimatorControllerParameter[] parameters = self.parameters;
			if (parameters == null)
			{
				return false;
			}
			foreach (AnimatorControllerParameter parameter in parameters)
			{
				if (parameter.type == type && parameter.name == name)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Registers the parameter in the list if the animator has it.</summary>
		public static void AddAnimatorParamaterIfExists(Animator animator, string parameterName, AnimatorControllerParameterType type, List<string> parameterList)
		{
			if (animator.HasParameterOfType(parameterName, type) && parameterList != null && !parameterList.Contains(parameterName))
			{
				parameterList.Add(parameterName);
			}
		}

		// Registered forms: set only if the name is in the list.

		public static void UpdateAnimatorBool(this Animator animator, string parameterName, bool value, List<string> parameterList)
		{
			if (animator != null && parameterList != null && parameterList.Contains(parameterName))
			{
				animator.SetBool(parameterName, value);
			}
		}

		public static void UpdateAnimatorFloat(this Animator animator, string parameterName, float value, List<string> parameterList)
		{
			if (animator != null && parameterList != null && parameterList.Contains(parameterName))
			{
				animator.SetFloat(parameterName, value);
			}
		}

		public static void UpdateAnimatorInteger(this Animator animator, string parameterName, int value, List<string> parameterList)
		{
			if (animator != null && parameterList != null && parameterList.Contains(parameterName))
			{
				animator.SetInteger(parameterName, value);
			}
		}

		// Direct forms: always set.

		public static void UpdateAnimatorBool(this Animator animator, string parameterName, bool value)
		{
			animator.SetBool(parameterName, value);
		}

		public static void UpdateAnimatorInteger(this Animator animator, string parameterName, int value)
		{
			animator.SetInteger(parameterName, value);
		}

		// Checked forms: set only if the animator has the parameter.

		public static void UpdateAnimatorBoolIfExists(this Animator animator, string parameterName, bool value)
		{
			if (animator.HasParameterOfType(parameterName, AnimatorControllerParameterType.Bool))
			{
				animator.SetBool(parameterName, value);
			}
		}

		public static void SetAnimatorTriggerIfExists(this Animator animator, string parameterName)
		{
			if (animator.HasParameterOfType(parameterName, AnimatorControllerParameterType.Trigger))
			{
				animator.SetTrigger(parameterName);
			}
		}

		public static void UpdateAnimatorIntegerIfExists(this Animator animator, string parameterName, int value)
		{
			if (animator.HasParameterOfType(parameterName, AnimatorControllerParameterType.Int))
			{
				animator.SetInteger(parameterName, value);
			}
		}
	}
}
