/*
 * Runs a multi-step chamber sequence around one or two shard pedestals. Activate freezes
 * characters and input and shows each pedestal's ShardConsumer in inserting mode.
 * PedestalActivateStep2, called afterwards, then either consumes shards, lights the pedestals,
 * hides the player and fires the teleporter, or, when not inserting, hands the shards back and
 * restores control. ReturnShards starts the reverse: it shows the player again and reopens the
 * consumers in returning mode, so the next PedestalActivateStep2 takes the return branch. The
 * right pedestal takes part only when PedestalRight is set.
 */
using System.Collections;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{ 
    public class Chamber : MonoBehaviour
    {
        /// <summary>
        /// A small chamber takes and refunds one shard; any other takes two.
        /// </summary>
        public bool IsSmallChamber = false;
        [Space(10f)]
        [Header("Player Levitate")]
        public float LevitateDelay = 0.2f;
        /// <summary>
        /// Seconds, waited in LevitatePlayer0 after the LaunchStart trigger.
        /// </summary>
        public float DelayBeforeDisappearPlayer = 0.5f;
        public InventoryItem ShardInventoryItem;
        public UnityEvent EventOnEffectStart;
        public UnityEvent EventOnTeleportEnd;
        public BGTeleporter Teleporter;

        [Space(10f)] [Header("Audio")]
        public string ActivationSfxName;
        public string EndActivationSfxName;
        
        [Space(10f)]
        public const float FadeInTime = 0.75f;
        public const float FadeOutTime = 0.75f;

        [Space(10f)] [Header("Particles")]
        public GameObject ActivationObject;
        
        [Space(10f)] [Header("Pedestal Left")]
        public GameObject PedestalLeft;
        public ShardConsumer LeftPedestalShardConsumer;
        public GameObject LeftPedestalMonolithShard;
        public GameObject LeftPedestalActivated;
        public GameObject LeftPedestalActivationPFX;
        
        [Header("Pedestal Rightt")]
        public GameObject PedestalRight;
        public ShardConsumer RightPedestalShardConsumer;
        public GameObject RightPedestalMonolithShard;
        public GameObject RightPedestalActivated;
        public GameObject RightPedestalActivationPFX;
        
        private GameObject _player;
        private float _splineProgress;
        private Animator _playerAnimator;
        private BGCharacter _playerCharacter;
        private Animator _activationObjectAnimator;

        protected void Start()
        {
            if (ActivationObject)
            {
                _activationObjectAnimator = ActivationObject.GetComponent<Animator>();
            }
        }
        
        public void Activate()
        {
            Debug.Log("Activate");
            
            SoundManager.Instance.PlaySound(ActivationSfxName, gameObject);
            Singleton<BGLevelManager>.Instance.FreezeAllCharacters();
            PersistentSingleton<BGInputManager>.Instance.DisablePlayerInput();
            Singleton<InputManager>.Instance.InputDetectionActive = false;
            
            // The left pedestal always opens; the right one only when it is assigned.
            PedestalActivate(true);
            if (PedestalRight)
            {
                PedestalActivate(false); 
            }
        }

        public void PedestalActivate(bool isLeft)
        {
            Debug.Log("PedestalActivate");
            
            SoundManager.Instance.PlaySound(ActivationSfxName, gameObject);
            
            if (isLeft)
            {
                LeftPedestalShardConsumer.IsInsertingShard = true;
                LeftPedestalShardConsumer.gameObject.SetActive(true);
            }

            if (!isLeft && PedestalRight)
            {
                RightPedestalShardConsumer.GetComponent<ShardConsumer>().IsInsertingShard = true;
                RightPedestalShardConsumer.gameObject.SetActive(true);
            }
        }

        public void PedestalActivateStep2()
        {
            Debug.Log("PedestalActivateStep2");
            
            // The left consumer's IsInsertingShard picks the branch. PedestalActivate sets it true
            // and ReturnShardsStep1 sets it false.
            if (LeftPedestalShardConsumer.IsInsertingShard)
            {
                BGCharacterInventory inventory = LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>();
                if (IsSmallChamber)
                {
                    // UseItem is called once per shard, so a small chamber consumes one shard and
                    // a large chamber two.
                    inventory.MainInventory.UseItem(ShardInventoryItem.ItemName);
                }
                else
                {
                    inventory.MainInventory.UseItem(ShardInventoryItem.ItemName);
                    inventory.MainInventory.UseItem(ShardInventoryItem.ItemName);
                }
                PersistentSingleton<HUDController>.Instance.RefreshHUD();
            
                // Left visuals depend on LeftPedestalActivated; right visuals depend only on
                // PedestalRight, so the right fields must be set whenever PedestalRight is.
                if (LeftPedestalActivated != null)
                {
                    LeftPedestalActivated.SetActive(true);
                    StartCoroutine(Helpers.FadeMultipleSprites(LeftPedestalActivated, FadeInTime, 1, false));
                    LeftPedestalActivationPFX.SetActive(true);
                }

                if (PedestalRight)
                {
                    RightPedestalActivated.SetActive(true);
                    StartCoroutine(Helpers.FadeMultipleSprites(RightPedestalActivated, FadeInTime, 1, false));
                    RightPedestalActivationPFX.SetActive(true);
                }
            
                StartLevitation();
            }
            else
            {
                ReturnShardsStep2();
            }
        }

        public void StartLevitation()
        {
            Debug.Log("StartLevitation");
            
            _player = LevelManager.Instance.Players[0].gameObject;

            // Hides the player by deactivating the whole object. ReturnShardsStep1 is what
            // reactivates it.
            _player.gameObject.SetActive(false);
            
            // Started by name, so the coroutine must keep the exact name LevitatePlayer0.
            StartCoroutine("LevitatePlayer0");
        }

        /// <summary>
        /// The wait before the teleporter fires is LevitateDelay + DelayBeforeDisappearPlayer +
        /// FadeInTime + 1.5 s. With the defaults that is 0.2 + 0.5 + 0.75 + 1.5 = 2.95 s.
        /// </summary>
        protected IEnumerator LevitatePlayer0()
        {
            Debug.Log("LevitatePlayer0");
            
            yield return new WaitForSeconds(LevitateDelay);

            if (_activationObjectAnimator)
            {
                _activationObjectAnimator.SetTrigger("LaunchStart");
            }
            yield return new WaitForSeconds(DelayBeforeDisappearPlayer);

            if (_activationObjectAnimator)
            {
                _activationObjectAnimator.SetTrigger("LaunchFinish");
            }
            yield return new WaitForSeconds(FadeInTime);
            
            SoundManager.Instance.PlaySound(ActivationSfxName, gameObject);
            
            yield return new WaitForSeconds(1.5f);
            // Pooled objects from both spawn systems are turned off before the teleporter's button
            // action is called.
            BGSpawnSystem.DisableAllObjects();
            CFX_SpawnSystem.DisableAllObjects();

            Teleporter.CallEventOnTriggerButtonAction();
        }
        
        public void ReturnShards()
        {
            Debug.Log("ReturnShards");
            
            SoundManager.Instance.PlaySound(EndActivationSfxName, gameObject);
            
            if (_activationObjectAnimator)
            {
                _activationObjectAnimator.SetTrigger("LandStart");
            }

            // Also started by name; renaming ReturnShardsStep1 would break it.
            StartCoroutine("ReturnShardsStep1");
        }

        protected IEnumerator ReturnShardsStep1()
        {
            Debug.Log("ReturnShardsStep1");
            // Brings the player back at once, then waits one second before reopening the consumers
            // in returning mode.
            LevelManager.Instance.Players[0].gameObject.SetActive(true);
            
            yield return new WaitForSeconds(1f);

            // Setting these flags false makes the next PedestalActivateStep2 call take the
            // ReturnShardsStep2 branch.
            LeftPedestalShardConsumer.IsInsertingShard = false;
            LeftPedestalShardConsumer.gameObject.SetActive(true);

            if (PedestalRight)
            {
                RightPedestalShardConsumer.IsInsertingShard = false;
                RightPedestalShardConsumer.gameObject.SetActive(true);
            }
        }

        protected void ReturnShardsStep2()
        {
            StartCoroutine(Helpers.FadeMultipleSprites(LeftPedestalActivated, FadeOutTime, 0, false)); 

            if (PedestalRight)
            {
                StartCoroutine(Helpers.FadeMultipleSprites(RightPedestalActivated, FadeOutTime, 0, false));
            }

            // Refunds the same count PedestalActivateStep2 took, one for small and two otherwise,
            // then refreshes the HUD and saves.
            LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>().MainInventory.AddItem(ShardInventoryItem, IsSmallChamber ? 1 : 2);
            PersistentSingleton<HUDController>.Instance.RefreshHUD();
            SaveLoad.SaveGame(true);
                
            // Activate0 waits FadeInTime, fires EventOnEffectStart, waits FadeOutTime and then
            // returns control. That is 1.5 s in total with the constants.
            StartCoroutine(Activate0(FadeInTime));
        }
        
        protected IEnumerator Activate0(float delay)
        {
            yield return new WaitForSeconds(delay);

            if (EventOnEffectStart != null)
            {
                EventOnEffectStart.Invoke();
            }
            
            yield return new WaitForSeconds(FadeOutTime);
            
            // Undoes what Activate froze: characters, player input and input detection, then
            // unfreezes player 0 itself.
            Singleton<BGLevelManager>.Instance.UnFreezeAllCharacters();
            PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();
            Singleton<InputManager>.Instance.InputDetectionActive = true;
            PersistentSingleton<HUDController>.Instance.RefreshHUD();
            
            LevelManager.Instance.Players[0].UnFreeze();
        }
    }
}
