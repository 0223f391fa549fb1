/*
 * Each frame, stretches a two-point LineRenderer between the offset positions of Kid and Kite.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class KiteRope : MonoBehaviour
	{
		public GameObject Kid;
		public GameObject Kite;
		public Vector3 KidOffset;
		public Vector3 KiteOffset;
		
		protected LineRenderer _lineRenderer;

		protected void Start () 
		{
			_lineRenderer = GetComponent<LineRenderer>();
		}
		
		protected void Update ()
		{
			// Skips the update when there is no LineRenderer on this object.
			if (_lineRenderer != null)
			{
				_lineRenderer.SetPosition(0, Kid.transform.position + KidOffset);
				_lineRenderer.SetPosition(1, Kite.transform.position + KiteOffset);
			}
		}
	}
}
