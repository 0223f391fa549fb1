/*
 * Spawns a set of shadow enemies one after another at fixed points as a scripted banishing, with
 * each shadow sent toward its own target instead of the player. BanishAllShadows starts one
 * BanishShadow coroutine per ShadowsParameters entry. It then raises three achievements' progress
 * by one straight away, before any shadow has appeared. Each coroutine waits its own stagger,
 * fetches an instance through CFX_SpawnSystem, places it, and configures the components on its
 * children before activating it.
 */
using JALVIBEX.ConsoleManagers.Achievements;
using MoreMountains.Tools;
using System.Collections;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class BanishShadows : MonoBehaviour
    {
        [System.Serializable]
        public class ShadowParameters
        {
            public GameObject Shadow;
            public GameObject ShadowSpawnPoint;
            public GameObject ShadowTarget;
        }

        /// <summary>
        /// One entry per shadow; its array index also sets how long that shadow waits before
        /// appearing.
        /// </summary>
        public ShadowParameters[] ShadowsParameters;

        public float DelayBetweenBanish = 0.25f;
        public float FlyMultiplier = 1.4f;

        [Header("Sounds")]
        public string BanishSfxName;

        public void BanishAllShadows()
        {
            for (int i = 0; i < ShadowsParameters.Length; i++)
            {
                StartCoroutine(BanishShadow(i));
            }
            AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.SHADOW_REPELLANT, 1);
            AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.LIFE_CLEANSER, 1);
            AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.ANIMAL_SAVIOUR, 1);
        }

        private IEnumerator BanishShadow(int index)
        {
            // The delay grows with the index: with DelayBetweenBanish at 0.25, entry 0 appears at
            // once and entry 3 after 0.75 seconds.
            yield return new WaitForSeconds(index * DelayBetweenBanish);

            GameObject Shadow = CFX_SpawnSystem.GetNextObject(
                ShadowsParameters[index].Shadow, false);
            // A null result from the spawn system skips this entry without error.
            if (Shadow)
            {
                Shadow.transform.position = ShadowsParameters[index].ShadowSpawnPoint.transform.position;

                // The AI and flight components live on child 0. Turning off
                // SetPlayerAsTargetOnStart keeps the brain on the scripted target rather than the
                // player.
                AIBrain brain = Shadow.transform.GetChild(0).GetComponent<AIBrain>();
                brain.SetPlayerAsTargetOnStart = false;
                brain.Target = ShadowsParameters[index].ShadowTarget.transform;

                Shadow.transform.GetChild(0).GetComponent<AIShadowInfectedChaser>().IsCutSceneBanishShadow = true;

                Transform child = Shadow.transform.GetChild(1).transform;
                Vector3 localS = child.localScale;
                // Child 1 gets a random horizontal flip, so each shadow faces left or right with
                // even odds.
                localS.x = Random.value < 0.5f ? 1 : -1;
                child.localScale = localS;

                CharacterFly fly = Shadow.transform.GetChild(0).GetComponent<CharacterFly>();
                fly.HorizontalSpeedModifier = FlyMultiplier;
                fly.VerticalSpeedModifier = FlyMultiplier;
                fly.MovementSpeedMultiplier = FlyMultiplier;

                Shadow.GetComponent<ActivateOnDistanceMovingEnemy>();
                Shadow.gameObject.SetActive(true);
                Shadow.GetComponent<Collider2D>().enabled = true;
            }
        }
    }
}
