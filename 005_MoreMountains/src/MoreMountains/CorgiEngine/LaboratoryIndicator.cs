/*
 * Lets the StoneMarker activate only when a Flowchart exists and its YuiDialogStep variable is
 * greater than 2.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class LaboratoryIndicator : StoneMarker
	{
		public override void Activate()
		{
			if (GameManager.Instance.Flowchart && GameManager.Instance.Flowchart.GetIntegerVariable("YuiDialogStep") > 2)
			{
				base.Activate();
			}
		}
	}
}
