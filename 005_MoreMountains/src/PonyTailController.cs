/*
 * Tunes four groups of SpringBones from inspector values each time OnValidate runs. In every
 * group, drag and stiffness both start at the group's base value and rise by extraDumping for each
 * later bone; the two middle groups share PonytailMiddleDumping. For example, a base of 0.3 and an
 * extra of 0.05 give 0.3, 0.35, 0.4. Every bone also gets a vertical spring force of
 * gravitationForce × -0.1.
 */
using System;
using MoreMountains.CorgiEngine;
using UnityChan;

using UnityEngine;




public class PonyTailController : MonoBehaviour
{
	public SpringBone[] SpringBonesTop;
	public SpringBone[] SpringBonesMiddleTop;
	public SpringBone[] SpringBonesMiddleBottom;
	public SpringBone[] SpringBonesBottom;

	[Range(0.01f, 1)]
	public float PonytailTopDumping;
	[Range(0.01f, 1)]
	public float PonytailMiddleDumping;
	[Range(0.01f, 1)]
	public float PonytailBottomDumping;
	[Range(0.001f, 0.01f)]
	public float gravitationForce;

	[Range(0.01f, 0.1f)]
	public float extraDumping;

	private void OnValidate()
	{
		int i = 0;
		foreach (SpringBone sb in SpringBonesTop)
		{
			sb.dragForce = (PonytailTopDumping + extraDumping*i);
			sb.stiffnessForce = (PonytailTopDumping + extraDumping*i);
			i++;
			// For example, gravitationForce 0.005 gives -0.0005.
			sb.springForce.y = gravitationForce*(-0.1f);
		}
		
		i = 0;
		foreach (SpringBone sb in SpringBonesMiddleTop)
		{
			sb.dragForce = (PonytailMiddleDumping + extraDumping*i);
			sb.stiffnessForce = (PonytailMiddleDumping + extraDumping*i);
			i++;
			sb.springForce.y = gravitationForce*(-0.1f);
		}
		
		i = 0;
		foreach (SpringBone sb in SpringBonesMiddleBottom)
		{
			sb.dragForce = (PonytailMiddleDumping + extraDumping*i);
			sb.stiffnessForce = (PonytailMiddleDumping + extraDumping*i);
			i++;
			sb.springForce.y = gravitationForce*(-0.1f);
		}
		
		i = 0;
		foreach (SpringBone sb in SpringBonesBottom)
		{
			sb.dragForce = (PonytailBottomDumping + extraDumping*i);
			sb.stiffnessForce = (PonytailBottomDumping + extraDumping*i);
			i++;
			sb.springForce.y = gravitationForce*(-0.1f);
		}
	}
}
