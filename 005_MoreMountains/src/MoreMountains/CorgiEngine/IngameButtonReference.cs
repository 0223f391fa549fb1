/*
 * Swaps the animator controller on an in-game button prompt depending on whether BGInputManager
 * reports a connected controller, on every enable. Afterwards it clears the controller's bool
 * parameters and sets the single bool named by UseAnimatorParameter, when one is given.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{ 
	public class IngameButtonReference : MonoBehaviour
	{
		public Animator IngameButton;
		public RuntimeAnimatorController ControllerAnimator;
		public RuntimeAnimatorController KeyboardAnimator;
		public RuntimeAnimatorController XboxAnimator;
		public RuntimeAnimatorController PS4Animator;
		public RuntimeAnimatorController SwitchAnimator;
		public string UseAnimatorParameter = "";

		public void OnEnable()
		{
			SetProperAnimator();
		}	
		
		public void SetProperAnimator()
		{
			if (BGInputManager.Instance.IsControllerConnected())
			{
				IngameButton.runtimeAnimatorController = ControllerAnimator;
			}
			else
			{
				IngameButton.runtimeAnimatorController = KeyboardAnimator;
			}

			// Sets every parameter to false first, so that only the chosen parameter is true once
			// the method finishes.
			foreach (AnimatorControllerParameter parameter in IngameButton.parameters)
			{
				IngameButton.SetBool(parameter.name, false);				
			}
			if (!string.IsNullOrEmpty(UseAnimatorParameter))
			{
				IngameButton.SetBool(UseAnimatorParameter, true);				
			}
		}
	}
}
