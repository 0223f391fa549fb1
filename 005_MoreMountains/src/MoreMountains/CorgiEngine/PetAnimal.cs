/*
 * Drives petting for an animal. SetPetAnimal and StopPetAnimal start and stop the first player's
 * petting, with an optional sound. SetPetted shows heart particles and, while the petted indicator
 * is still hidden, schedules it to fade in after 0.75 s and to advance the petting achievements
 * and the global pet counter.
 */
using JALVIBEX.ConsoleManagers.Achievements;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class PetAnimal : MonoBehaviour
    {
        public GameObject HeartParticles;
        public SpriteRenderer PettedIndicator;
        
        [Header("Sounds")]
        public string PetSfxName;

        public void SetPetAnimal()
        {
            LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>().PetAnimalStart();
            
            // The sound plays only with a non-empty name and an existing SoundManager.
            if (PetSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(PetSfxName, gameObject);
        }
        
        public void StopPetAnimal()
        {
            LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>().PetAnimalStop();
        }

        public void SetPetted()
        {
            HeartParticles.SetActive(true);

            // The indicator stays active once shown, so petting the same animal again only replays
            // the hearts.
            if (!PettedIndicator.gameObject.activeSelf)
            {
                Invoke("ShowHeartIndicator", 0.75f);
            }
        }

        private void ShowHeartIndicator()
        {
            PettedIndicator.gameObject.SetActive(true);
            // Starts fully transparent and fades to opaque white over one second.
            PettedIndicator.color = new Color(1,1,1,0);
            StartCoroutine(MMFade.FadeSprite(PettedIndicator, 1f, new Color(1,1,1,1),false));
            
            AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.PET_PAL, 1);
            AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.PET_CUDDLER, 1);
            AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.PET_LOVER, 1);

            // The counter lives on GameManager, so it is shared across all animals. From the 44th
            // pet onward, every pet adds progress to the last achievement.
            PersistentSingleton<GameManager>.Instance.AnimalsPetCounter++;
            if (PersistentSingleton<GameManager>.Instance.AnimalsPetCounter >= 44)
            {
                AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.PET_PETTER_PETER, 1);
            }
        }
    }
}
