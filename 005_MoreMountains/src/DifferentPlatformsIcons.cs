/*
 * Swaps a button image between a keyboard sprite and a generic controller sprite, depending on
 * whether the input manager reports a connected controller; it can optionally do this once at
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifferentPlatformsIcons : MonoBehaviour
{
	public bool SetOnStart;

	public Image ButtonIconImage;
	
	public Sprite KeyboardIcons;
	public Sprite ControllerIcons;
	public Sprite XboxControllerIcons;
	public Sprite PS4ControllerIcons;
	public Sprite PS4AsiaControllerIcons;
	public Sprite SwitchControllerIcons;

	protected void Start()
	{
		if (!SetOnStart)
		{
			return;
		}

		ShowProperIcon();
	}

	public void ShowProperIcon()
	{
		// Reads the connection state only when called; the icon does not update by itself
		// afterwards.
		if (BGInputManager.Instance.IsControllerConnected())
		{
			ButtonIconImage.sprite = ControllerIcons;
		}
		else
		{
			ButtonIconImage.sprite = KeyboardIcons;
		}
	}
	
}
