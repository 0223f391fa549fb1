/*
 * DoScreenShot clears any stored bytes and sets the waiting flag that IsWaiting reports.
 */
using UnityEngine;

public class GetScreenShot : MonoBehaviour
{
	private bool doScreenshot = false;

	public byte[] screenShotBytes;

	public bool IsWaiting { get { return doScreenshot; } }

	public void DoScreenShot()
	{
		screenShotBytes = null;
		doScreenshot = true;
	}

	private void LateUpdate()
	{
	}
}
