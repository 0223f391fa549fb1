/*
 * Map tab of the in-game menu: on open it refreshes the toggle button's icon and scrolls to the
 * top before running the base opening logic; closing defers to the base class.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class MapMenuTabContent : InGameMenuTabContent
{
	[SerializeField]
	private ScrollRect _scrollRect;
	[SerializeField]
	private DifferentPlatformsIcons _toggleButton;

	#region Unity Methods
	public override void OpenContent()
	{
		_toggleButton.ShowProperIcon();
		_scrollRect.verticalNormalizedPosition = 1f;
		base.OpenContent();
	}

	public override void CloseContent()
	{
		base.CloseContent();
	}
	#endregion	
}
