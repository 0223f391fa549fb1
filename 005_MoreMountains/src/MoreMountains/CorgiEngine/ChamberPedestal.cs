/*
 * A single shard pedestal that toggles between holding a shard and being empty. Activate opens its
 * ShardConsumer in returning or inserting mode depending on IsShardInside. ActivateStep2, called
 * afterwards, flips IsShardInside. It either gives the shard back and restores control after a
 * delay, or takes a shard, lights the pedestal and starts the main chamber's levitation.
 * SetStateActivated and SetStateInactivated set the same flag and visuals at once, without
 * inventory changes or events.
 */
using System.Collections;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{ 
    public class ChamberPedestal : MonoBehaviour
    {
        public bool UnfreezeAllCharactersOnFinish = true;
        public bool EnablePlayerInputOnFinish = true;
        public GameObject MainChamber;

        public GameObject ShardConsumer;
        public GameObject MonolithShard; 

        [Space(10f)]
        public const float FadeInTime = 0.75f;
        public const float FadeOutTime = 0.75f;
        public InventoryItem ShardInventoryItem;
        
        public GameObject Activated;
        public GameObject Lights;
        
        [Space(10f)] [Header("Particles")]
        public GameObject ActivationPFX;

        [Space(10f)] [Header("Audio")]
        public string ActivationSfxName;
        
        [ReadOnly] public bool IsShardInside;
        
        public GameObject OtherPedestal;
        
        public BGKeyOperatedZone ChamberTeleporter;
        public UnityEvent EventOnEffectStart;
        public UnityEvent EventOnTeleportEnd;
        public UnityEvent EventOnChamberActivated;
        private GameObject _player;
        private float _splineProgress;
        
        public void Activate()
        {
            SoundManager.Instance.PlaySound(ActivationSfxName, gameObject);
            
            // A shard is inside, so the consumer opens in returning mode. The Activated fade and
            // the light fade-out start now, before ActivateStep2 changes the inventory.
            if (IsShardInside)
            {
                ShardConsumer.GetComponent<ShardConsumer>().IsInsertingShard = false;
                
                if (ActivationPFX)
                {
                    ActivationPFX.SetActive(true);    
                }
                
                if (Activated != null)
                {
                    Activated.SetActive(true);
                    StartCoroutine(Helpers.FadeMultipleSprites(Activated, FadeInTime, 0, false));
                }

                if (Lights != null)
                {
                    Lights.GetComponent<LightColorAnimation>().FadeOut(FadeInTime);
                }
            }
            else
            {
                // The pedestal is empty, so the consumer opens in inserting mode.
                ShardConsumer.GetComponent<ShardConsumer>().IsInsertingShard = true;
            }
            ShardConsumer.SetActive(true);
        }

        public void ActivateStep2()
        {
            // IsShardInside flips on every call, so repeated calls alternate between returning and
            // inserting.
            if (IsShardInside)
            {
                IsShardInside = false;
                // Refunds exactly one shard. The HUD is refreshed only at the end of Activate0,
                // after FadeInTime + FadeOutTime.
                LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>().MainInventory.AddItem(ShardInventoryItem, 1);
                StartCoroutine(Activate0(FadeInTime));
                return;
            }
            
            IsShardInside = true;
            // Consumes exactly one shard, then refreshes the HUD immediately.
            LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>().MainInventory.UseItem(ShardInventoryItem.ItemName);
            PersistentSingleton<HUDController>.Instance.RefreshHUD();
            
            if (ActivationPFX)
            {
                ActivationPFX.SetActive(true);    
            }
            
            if (Activated != null)
            {
                Activated.SetActive(true);
                StartCoroutine(Helpers.FadeMultipleSprites(Activated, FadeInTime, 1, false));
            }
            
            if (Lights != null)
            {
                Lights.GetComponent<LightColorAnimation>().FadeIn(FadeInTime);
            }

            // Levitation runs only when MainChamber is assigned, and that object must carry a
            // Chamber component.
            if (MainChamber != null)
            {
                MainChamber.GetComponent<Chamber>().StartLevitation();
            }
            
            EventOnChamberActivated.Invoke();
        }
        
        protected IEnumerator Activate0(float delay)
        {
            yield return new WaitForSeconds(delay);

            if (EventOnEffectStart != null)
            {
                EventOnEffectStart.Invoke();
            }
            
            yield return new WaitForSeconds(FadeOutTime);

            // When either flag is cleared, the freeze or disabled input stays in place for other
            // code to undo.
            if (UnfreezeAllCharactersOnFinish)
            {
                Singleton<BGLevelManager>.Instance.UnFreezeAllCharacters();    
            }

            if (EnablePlayerInputOnFinish)
            {
                PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();
                Singleton<InputManager>.Instance.InputDetectionActive = true;    
            }
            
            PersistentSingleton<HUDController>.Instance.RefreshHUD();
        }

        public void SetStateActivated()
        {
            IsShardInside = true;
            
            if (Activated != null)
            {
                Activated.SetActive(true);
                
                // A 0.01 s fade with the last argument true, so a restored activated state shows
                // almost immediately.
                StartCoroutine(Helpers.FadeMultipleSprites(Activated, 0.01f, 1, true));
            }
            
            if (Lights != null)
            {
                Lights.GetComponent<LightColorAnimation>().FadeIn(FadeInTime);
            }
        }
        
        public void SetStateInactivated()
        {
            IsShardInside = false;
            
            if (Activated != null)
            {
                // Hides Activated at once instead of fading it, unlike the removal path in
                // Activate.
                Activated.SetActive(false);
            }

            if (Lights != null)
            {
                Lights.GetComponent<LightColorAnimation>().FadeOut(FadeInTime);
            }
        }
    }
}
