/*
 * Pauses the game and turns on the GUI manager's pause state before opening the inventory. On
 * close, it unpauses the game right away but clears the GUI pause state only after a 0.2 second
 * coroutine delay.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.CorgiEngine;

namespace MoreMountains.InventoryEngine
{
	/// <summary>
	/// Inventory Controller adds keyboard and gamepad controls to Inventory Engine
	/// </summary>
	public class BGInventoryInputManager : InventoryInputManager
	{
		public override void OpenInventory()
		{
			GameManager.Instance.Pause();

			if (BGGUIManager.Instance != null)
			{
				BGGUIManager.Instance.SetPause(true);
			}
			base.OpenInventory();
		}

		public override void CloseInventory()
		{
			base.CloseInventory();

			GameManager.Instance.UnPause();

			StartCoroutine(HideInventory(0.2f));
		}
		
		public virtual IEnumerator HideInventory(float delay)
		{
			yield return new WaitForSeconds(delay);
			// The GUI manager is checked again after the wait, because it may no longer exist by
			// then.
			if (BGGUIManager.Instance != null)
			{
				BGGUIManager.Instance.SetPause(false);
			}
		}

	}
}
