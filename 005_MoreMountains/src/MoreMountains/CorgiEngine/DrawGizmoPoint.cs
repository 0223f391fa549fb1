/*
 * Draws a small white point at this object's position as an editor gizmo.
 */
using UnityEngine;
using MoreMountains.Tools;


namespace MoreMountains.CorgiEngine
{	
	public class DrawGizmoPoint : MonoBehaviour 
	{
		void OnDrawGizmos () {
			MMDebug.DrawPoint(transform.position, Color.white, 0.1f);
		}
	}
}
