using Pixelplacement;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// This decision checks a given int value on a given component, and returns true if it matches your request
	/// </summary>
	public class AIDecisionVariableInt : AIDecision
	{
		/// the supported comparison modes for the test
		public enum ComparisonModes { StrictlyLowerThan, LowerThan, Equals, GreatherThan, StrictlyGreaterThan }
		
		/// the name of the component we want to check the int value on
		public string ComponentName="";
		/// the name of the int value we want to check
		public string IntFieldName="";
		/// the value we want to compare against
		public int Value = 3;
		/// the selected comparison mode
		public ComparisonModes ComparisonMode = ComparisonModes.GreatherThan;

		public override bool Decide()
		{
			// The component is found by type name on this object. A missing component gives false.
			Component component = gameObject.GetComponent(ComponentName);
			if (component!=null)
			{
				// Reflection runs on every call. The field must be public and hold an int, or this
				// line throws.
				int currentValue = (int)component.GetType().GetField(IntFieldName).GetValue(component);
				Result=false;
				
				// we compare the actual distance with the one we're comparing it to, based on the comparison mode
				if (ComparisonMode == ComparisonModes.StrictlyLowerThan) 
				{
					Result = currentValue < Value;
				}
				else if (ComparisonMode == ComparisonModes.LowerThan) 
				{
					Result = currentValue <= Value;
				}
				else if (ComparisonMode == ComparisonModes.Equals) 
				{
					Result = currentValue == Value;
				}
				else if (ComparisonMode == ComparisonModes.GreatherThan) 
				{
					// GreatherThan is inclusive, unlike StrictlyGreaterThan.
					Result = currentValue >= Value;
				}
				else if (ComparisonMode == ComparisonModes.StrictlyGreaterThan) 
				{
					Result = currentValue > Value;
				}
				return Result;	
			}


			return false;
		}
		
	}
}
