/*
 * Extends TimeObject so that the parent's collider is disabled in the future and re-enabled in the
 * past only while the parent Pumpkin is Closed.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class TimeObjectPumpkin : TimeObject
	{
		public override void Change(bool IsFuture)
		{
			base.Change(IsFuture);

			if (IsFuture)
			{
				transform.parent.GetComponent<Collider2D>().enabled = false;
			}
			else if (transform.parent.GetComponent<Pumpkin>().State == Chest.States.Closed)
			{
				transform.parent.GetComponent<Collider2D>().enabled = true;
			}
		}
	}
}
