// Stand-in for MoreMountains Tools' inspector attributes ReadOnly and Information (editor display only).
using System;
using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>Shows a field greyed out in the inspector.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ReadOnlyAttribute : PropertyAttribute { }

	/// <summary>Shows a help box next to a field in the inspector.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
	public class InformationAttribute : PropertyAttribute
	{
		public enum InformationType { Error, Info, None, Warning }

		public InformationAttribute(string message, InformationType type, bool messageAfterProperty)
		{
		}
	}
}
