using UnityEngine;
using Assets.SimpleLocalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Handles picking up a heart piece
	/// </summary>
	public class HeartPiece : MonoBehaviour
	{
		// the amount of heart pieces needed to increase maximum health
		public const int HeartPiecesStack = 3;

		/// <summary>
		/// Refills the player's health and adds a heart piece, increasing maximum health once a full stack is collected
		/// </summary>
		public void PickHealthPiece()
		{
            // Health is refilled on every pickup, whether or not the stack completes.
            MMEventManager.TriggerEvent(new CorgiEngineGameEvent(GameMethods.RefillHealth, 0));
			
            PersistentSingleton<HUDController>.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.AbilityNotification, LocalizationManager.Localize("GAMETEXT.HeartPieceCollected"), "");

            BGCharacterInventory characterInventory = Singleton<BGLevelManager>.Instance.GetInventory();
            // If the inventory holds at least three pieces, they are traded for more maximum
            // health. Otherwise, and also when there is no inventory, one piece is added.
            if (characterInventory && (characterInventory.MainInventory.GetQuantity("HeartPiece") >= HeartPiecesStack))
            {
                //consume the heart pieces
                for (int i = 0; i < HeartPiecesStack; i++)
                {
                    // Called once per piece, so exactly HeartPiecesStack pieces are removed.
                    characterInventory.MainInventory.UseItem("HeartPiece");
                }
                //increase health cap
                MMEventManager.TriggerEvent(new CorgiEngineGameEvent(GameMethods.IncreaseMaximumHealth, 0));
            }
            else
            {
                //increase cont heart pieces
                MMEventManager.TriggerEvent(new CorgiEngineGameEvent(GameMethods.AddHeartPiece, 1));
            }
		}
	}
}
