/*
 * Switches the player's spotlights according to the DayNight state, checking on only one Update in
 * every eleven. Inside a house every spotlight is off, deep in a cave only the cave light is on,
 * and elsewhere the past or future spotlight is shown depending on BGLevelManager.IsFuture.
 */
using UnityEngine;
using MoreMountains.Tools;
using Random = UnityEngine.Random;

namespace MoreMountains.CorgiEngine
{
    public class PlayerSpotlight : MonoBehaviour
    {
        public GameObject SpotlightPast;
        public GameObject SpotlightFuture;
        public GameObject SpotlightCave;
        private DayNight _dayNight;
        private int _updateCounter;
        /// <summary>
        /// The counter climbs from 0 to 10 on skipped frames, so the check runs on every eleventh
        /// Update.
        /// </summary>
        private int UpdateFrameRate = 10;

        private void Start()
        {
            _dayNight = Singleton<BGLevelManager>.Instance.DayNightManager;
        }

        private void Update()
        {
            if (_updateCounter < UpdateFrameRate)
            {
                _updateCounter++;
                return;
            }

            _updateCounter = 0;

            if (_dayNight.IsInHouse)
            {
                DisableSpotlight();
                SpotlightCave.SetActive(false);
                return;
            }
            // The cave light is used only once CaveDepth exceeds 0.9; shallower caves keep the
            // normal spotlight.
            if (_dayNight.IsInCave && _dayNight.CaveDepth > 0.9f)
            {
                DisableSpotlight();
                SpotlightCave.SetActive(true);
                return;
            }
            EnableSpotlight();
            SpotlightCave.SetActive(false);
        }
        
        private void EnableSpotlight()
        {
            if (Singleton<BGLevelManager>.Instance.IsFuture)
            {
                SpotlightFuture.SetActive(true);
                SpotlightPast.SetActive(false);
                return;
            }
            SpotlightPast.SetActive(true);
            SpotlightFuture.SetActive(false);
        }
        
        /// <summary>
        /// Only the spotlight of the current era is switched off; the other one is left as it is.
        /// </summary>
        private void DisableSpotlight()
        {
           if (Singleton<BGLevelManager>.Instance.IsFuture)
            {
                SpotlightFuture.SetActive(false);
                return;
            }
            SpotlightPast.SetActive(false);
        }
    }
}
