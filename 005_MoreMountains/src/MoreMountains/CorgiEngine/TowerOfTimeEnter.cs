/*
 * Runs a shard sequence at the tower entrance. Activate plays a sound, shows particles, takes the
 * first player, hides its hair and starts the crystal-activator animation. After 1 s it switches
 * to the end animation and activates each pedestal's shard consumer. OpenDoor fades the teleporter
 * and triggers it. ReturnShards resets each pedestal, and ReturnShardsStep2 fades the activated
 * visuals, gives one shard per pedestal back to the player and restores movement and input.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.InventoryEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// An instance of this class is supposed to control our TowerOfTimeEnter instances.
	/// </summary>
	public class TowerOfTimeEnter : MonoBehaviour
	{
		/// <summary>
		/// Each pedestal needs a first child with a ShardConsumer for InsertShards, and a
		/// ChamberPedestal component for ReturnShards and ReturnShardsStep2.
		/// </summary>
		public GameObject[] Pedestals;

		public BGTeleporter Teleporter;

		public InventoryItem ShardInventoryItem;

		// Sounds
		[Space(10)]
		[Header("Audio")]
		public string ActivationSfxName;
		public string DoorOpensSfxName;

		// Objects and effects
		[Space(10)]
		[Header("Particles")]
		public GameObject ActivationObject;

		public GameObject ActivationPFX;
		public GameObject StartLevitatingPFX;
		public GameObject DisappearPFX;
		public GameObject TransportationEndPFX;

		// Fade times
		[Space(10)]
		public const float FadeInTime = 0.75f;
		public const float FadeOutTime = 0.75f;
		
		private GameObject _player;
		private float _splineProgress;
		private Animator _playerAnimator;
		private BGCharacter _playerCharacter;
		private Animator _activationObjectAnimator;

		protected void Start()
		{
		}

		public void Activate()
		{
			SoundManager.Instance.PlaySound(ActivationSfxName, gameObject);


			if(ActivationPFX)
				ActivationPFX.SetActive(true);

			// Get Player
			_player = LevelManager.Instance.Players[0].gameObject;
			_playerAnimator = _player.GetComponent<Animator>();
			_playerCharacter = _player.GetComponent<BGCharacter>();
			// The player's animator and BGCharacter are cached here, and InsertShards uses them
			// later, so it needs Activate to have run first.
			_playerCharacter.GetHairController().DisableHair();

			MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateCrystalActivatorStart", true, _playerCharacter._animatorParameters);

			StartCoroutine(InsertShards(1f));
		}

		protected IEnumerator InsertShards(float delay)
		{
			yield return new WaitForSeconds(delay);

			// The start bool is cleared before the end bool is set, handing the animation over
			// from start to end.
			MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateCrystalActivatorStart", false, _playerCharacter._animatorParameters);
			MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateCrystalActivatorEnd", true, _playerCharacter._animatorParameters);

			for (int i = 0; i < Pedestals.Length; i++)
			{
				// The inserting flag is set before the child is activated, so it is already true
				// when the child's components become enabled.
				Pedestals[i].transform.GetChild(0).GetComponent<ShardConsumer>().IsInsertingShard = true;
				Pedestals[i].transform.GetChild(0).gameObject.SetActive(true);
			}
		}

		public void OpenDoor()
		{
			SoundManager.Instance.PlaySound(DoorOpensSfxName, gameObject);

			StartCoroutine(Helpers.FadeMultipleSprites(Teleporter.gameObject, FadeOutTime, 1f));
			
			// The teleporter is triggered right away, while its sprite fade runs for FadeOutTime.
			Teleporter.TriggerButtonAction();
		}

		public void ReturnShards()
		{
			// Pedestal0
			for (int i = 0; i < Pedestals.Length; i++)
			{
				// Clears the consumer's inserting flag and the pedestal's shard flag, then
				// re-activates the consumer object.
				Pedestals[i].GetComponent<ChamberPedestal>().ShardConsumer.GetComponent<ShardConsumer>().IsInsertingShard = false;
				Pedestals[i].GetComponent<ChamberPedestal>().IsShardInside = false;
				Pedestals[i].GetComponent<ChamberPedestal>().ShardConsumer.gameObject.SetActive(true);
			}
		}
		public void ReturnShardsStep2()
		{
			// Shards
			for (int i = 0; i < Pedestals.Length; i++)
			{
				StartCoroutine(Helpers.FadeMultipleSprites(Pedestals[i].GetComponent<ChamberPedestal>().Activated, FadeOutTime, 0f));
			}

			// The amount equals the pedestal count: with 3 pedestals the player gets 3 shard
			// items.
			LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>().MainInventory.AddItem(ShardInventoryItem, Pedestals.Length);

			HUDController.Instance.RefreshHUD();

			// Unfreezes all characters and re-enables both input paths to hand control back to the
			// player.
			BGLevelManager.Instance.UnFreezeAllCharacters();
			BGInputManager.Instance.EnablePlayerInput();
			InputManager.Instance.InputDetectionActive = true;
		}

	}
}
