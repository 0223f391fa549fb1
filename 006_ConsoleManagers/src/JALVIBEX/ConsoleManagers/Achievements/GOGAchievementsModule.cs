/*
 * Tracks achievement progress for the GOG Galaxy build. Progress is mirrored in ConsolePlayerPrefs
 * as in the editor module, and while the user is signed in to GOG, completed achievements are
 * unlocked through the Galaxy stats API. Initialise stores the manager, creates the retrieval
 * listener and starts a coroutine that waits for the GOG user module before requesting the user's
 * stats and achievements. Stores to Galaxy are batched by one coroutine on the manager, and each
 * new update restarts its quiet timer.
 */
using System;
using System.Collections;
using Galaxy.Api;
using JALVIBEX.ConsoleManagers.User;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.Achievements
{
	//GOG
	public class GOGAchievementsModule : IAchievementsModule
	{
		/// <summary>
		/// Set by the retrieval listener: true after a successful retrieval and false after a
		/// failure.
		/// </summary>
		public static bool IsInitialised { get; protected set; }
		protected const string ACHIEVEMENTS_PREFIX = "Achievement_";
		protected const string STEAM_STATS_SUFFIX = "_GOG";

        private AchievementsManager m_AchievementsManager;

        private AchievementsRetrievalListener m_RetrievalListener = null;

		private Coroutine m_SaveCoroutine;
        private float m_CurrentSaveTime;
        /// <summary>
        /// At 10 saves per minute, the quiet period before a store is 60 / 10 = 6 seconds.
        /// </summary>
        private const int MAX_SAVES_PER_MINUTE = 10;
        /// <summary>
        /// Upper bound, in seconds, on how long repeated updates can postpone a pending store.
        /// </summary>
        private const float MAX_SAVE_TIME = 15.0f;

		public void Initialise(MonoBehaviour a_AchievementsManager)
		{
            // Must be given the AchievementsManager, because the as-cast yields null for any other
            // MonoBehaviour and the StartCoroutine call below would then throw.
            m_AchievementsManager = a_AchievementsManager as AchievementsManager;

			GOGListener.Create(ref m_RetrievalListener);
			m_AchievementsManager.StartCoroutine(InitialiseAchievements());
		}

        public void Shutdown()
        {
            GOGListener.Dispose(ref m_RetrievalListener);
        }

		public void UpdateAchievementProgress(IConsoleUser a_ConsoleUser, AchievementData a_Achievement, int a_ValueToAdd)
		{
            try
            {
                // Completed achievements are skipped entirely, so they are neither stored again
                // nor sent to Galaxy again.
                if (!HasCompletedAchievement(a_Achievement))
                {
                    // Clamped to the total, so an increment that overshoots stores exactly
                    // m_Total.
                    int updatedProgress = Mathf.Min(GetAchievementProgress(a_Achievement) + a_ValueToAdd, a_Achievement.m_Total);

                    string prefsKey = GetPlayerPrefsKeyForAchievement(a_Achievement);
                    ConsolePlayerPrefs.SetInt(prefsKey, updatedProgress);

                    if (updatedProgress >= a_Achievement.m_Total)
                    {
                        m_AchievementsManager.FireAchievementCompletedNotification(a_Achievement);
						if (GOGConsoleUserModule.IsGOGSignedIn)
						{
							// The Galaxy unlock uses the numeric ID as its name string; it is
							// committed only by the later store.
							GalaxyInstance.Stats().SetAchievement(a_Achievement.m_ID.ToString());
						}
                    }
                    else
                    {
                        m_AchievementsManager.FireAchievementUpdatedNotification(a_Achievement, updatedProgress);
                    }

					if (GOGConsoleUserModule.IsGOGSignedIn)
					{
						SaveAchievementProgress();
					}
                }
            }
            catch (Exception e)
            {
                // Any exception is logged with the achievement title and swallowed; prefs written
                // before the failure stay written.
                Debug.LogError(string.Format("[GOGAchievementsModule] Error updating achievement '{0}': {1}.", a_Achievement.m_Title, e));
            }
		}

		protected void SaveAchievementProgress()
		{
            // Only one save coroutine runs at a time; a further request just resets its quiet
            // timer, which pushes the store back.
            if (m_SaveCoroutine == null)
            {
                m_SaveCoroutine = m_AchievementsManager.StartCoroutine(DelayedSaveAchievementProgress());
            }
            else
            {
                m_CurrentSaveTime = 0.0f;
            }
		}

		public bool HasCompletedAchievement(AchievementData a_Achievement)
		{
			int achievementProgress = GetAchievementProgress(a_Achievement);
			
			return a_Achievement.IsCompleted(achievementProgress);
		}

		public int GetAchievementProgress(AchievementData a_Achievement)
		{
			string prefsKey = GetPlayerPrefsKeyForAchievement(a_Achievement);
			
			if (ConsolePlayerPrefs.HasKey(prefsKey) )
			{
				return ConsolePlayerPrefs.GetInt(prefsKey);
			}
			
			return 0;
		}

		protected string GetPlayerPrefsKeyForAchievement(AchievementData a_Achievement)
		{
			return ACHIEVEMENTS_PREFIX + a_Achievement.m_ID.ToString();
		}

		private IEnumerator InitialiseAchievements()
		{
            // Polls once per frame until the GOG user module reports that it is initialised.
            while (!GOGConsoleUserModule.IsInitialised)
            {
                yield return null;
            }

			// Without a GOG sign-in, no request is made from here.
			if (GOGConsoleUserModule.IsGOGSignedIn)
			{
				GalaxyInstance.Stats().RequestUserStatsAndAchievements();
			}
		}

        private IEnumerator DelayedSaveAchievementProgress()
        {
            m_CurrentSaveTime = 0;
            float m_TotalSaveTime = 0;

            // Example: updates at 0 s, 4 s and 8 s reset the quiet timer, so the store happens
            // near 14 s; updates every 4 s are cut off by the 15 s cap. Unscaled time keeps the
            // countdown running while Time.timeScale is 0.
            while (m_CurrentSaveTime < (60f/MAX_SAVES_PER_MINUTE) && m_TotalSaveTime < MAX_SAVE_TIME)
            {
                m_CurrentSaveTime += Time.unscaledDeltaTime;
                m_TotalSaveTime += Time.unscaledDeltaTime;
                yield return null;
            }

            GalaxyInstance.Stats().StoreStatsAndAchievements();

            // Cleared after the store, so the next update starts a fresh coroutine.
            m_SaveCoroutine = null;
        }

		/// <summary>
		/// Galaxy global listener for the stats-and-achievements retrieval result; it logs with the
		/// user's persona name and updates IsInitialised.
		/// </summary>
		public class AchievementsRetrievalListener : GlobalUserStatsAndAchievementsRetrieveListener
		{
			public override void OnUserStatsAndAchievementsRetrieveSuccess(GalaxyID a_UserID)
			{
				Debug.Log("[GOGAchievementsModule] Finished retrieving achievements for user " + GalaxyInstance.Friends().GetFriendPersonaName(a_UserID) + ".");
				IsInitialised = true;
			}

			public override void OnUserStatsAndAchievementsRetrieveFailure(GalaxyID a_UserID, IUserStatsAndAchievementsRetrieveListener.FailureReason a_FailureReason)
			{
				Debug.LogError(string.Format("[GOGAchievementsModule] Could not retrieve achievements for user {0}; {1}.", 
					GalaxyInstance.Friends().GetFriendPersonaName(a_UserID), a_FailureReason));
				IsInitialised = false;
			}
		}
	}
}
