/*
 * Keeps achievement progress locally for the editor. Progress lives in ConsolePlayerPrefs under
 * "Achievement_" plus the achievement ID, and updates call the AchievementsManager singleton to
 * raise notifications. Initialise and Shutdown do nothing, so the module works as soon as it is
 * created.
 */
using System;
using System.Linq;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.Achievements
{
    //Editor
    public class EditorAchievementsModule : IAchievementsModule
    {
        public const string ACHIEVEMENTS_PREFIX = "Achievement_";

        public void Initialise(MonoBehaviour a_AchievementManager)
        {
            
        }

        public void Shutdown()
        {
            
        }

        public void UpdateAchievementProgress(User.IConsoleUser a_ConsoleUser, AchievementData a_Achievement, int a_ValueToAdd)
        {
            // Achievements that are already complete are left untouched, so no further
            // notifications fire for them. The logged Progress value is the increment, not the new
            // total.
            if (!HasCompletedAchievement(a_Achievement))
            {
                Debug.Log("Updated achievement progress. [Achievement ID: " + a_Achievement.m_ID + " | Progress: " + a_ValueToAdd + "]");

                string  prefsKey            = GetPlayerPrefsKeyForAchievement(a_Achievement);
                // Clamped to the total: with 8 stored, a total of 10 and 5 added, min(13, 10)
                // gives 10, which fires completion.
                int     updatedProgress     = Mathf.Min(GetAchievementProgress(a_Achievement) + a_ValueToAdd, a_Achievement.m_Total);

                ConsolePlayerPrefs.SetInt(prefsKey, updatedProgress);

                if (updatedProgress == a_Achievement.m_Total)
                {
                    MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.FireAchievementCompletedNotification(a_Achievement);
                }
                else
                {
                    MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.FireAchievementUpdatedNotification(a_Achievement, updatedProgress);
                }
            }
        }

        public bool HasCompletedAchievement(AchievementData a_Achievement)
        {
            int achievementProgress   = GetAchievementProgress(a_Achievement);

            return a_Achievement.IsCompleted(achievementProgress);
        }

        public int GetAchievementProgress(AchievementData a_Achievement)
        {
            string prefsKey = GetPlayerPrefsKeyForAchievement(a_Achievement);

            if (ConsolePlayerPrefs.HasKey(prefsKey))
            {
                return ConsolePlayerPrefs.GetInt(prefsKey);
            }

            // A missing key means no progress has been recorded yet.
            return 0;
        }

        private string GetPlayerPrefsKeyForAchievement(AchievementData a_Achievement)
        {
            // ID 12 gives the key "Achievement_12".
            return ACHIEVEMENTS_PREFIX + a_Achievement.m_ID;
        }
	}
}
