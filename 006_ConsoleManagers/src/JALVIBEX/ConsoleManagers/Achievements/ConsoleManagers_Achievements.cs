/*
 * Coordinates achievement progress across platform modules. The manager picks an
 * IAchievementsModule for each platform, forwards each progress update to every loaded module, and
 * answers completion queries from the first module only. Modules store progress themselves and
 * call back into the manager's Fire methods, which log and raise the static OnAchievementCompleted
 * or OnAchievementProgressed delegates for game code. AchievementData is the immutable description
 * of one achievement, holding a target total and per-service IDs.
 */
using System;
using UnityEngine;

using JALVIBEX.ConsoleManagers.User;
using JALVIBEX.ConsoleManagers.DLC;

namespace JALVIBEX.ConsoleManagers.Achievements
{
    public class AchievementsManager : ModularManagerBase<AchievementsManager, IAchievementsModule>
    {
		public delegate void OnAchievementCompletedEvent(AchievementData a_Achievement);
        /// <summary>
        /// Static, so subscribers can attach without an instance reference; it is raised only
        /// through FireAchievementCompletedNotification.
        /// </summary>
        public static OnAchievementCompletedEvent OnAchievementCompleted;

		public delegate void OnAchievementUpdatedEvent(AchievementData a_Achievement, int a_Progress);
        /// <summary>
        /// Subscribers receive the achievement and its new stored progress, not the increment that
        /// was added.
        /// </summary>
        public static OnAchievementUpdatedEvent OnAchievementProgressed;

        protected override void Awake()
        {
            base.Awake();

            // Runs after the base setup and registers this manager with the root manager for
            // auto-initialisation.
            MonoBehaviourSingletonPersistent<RootConsoleManager>.Instance.RegisterModularManagerForAutoInitialisation(this);
        }

        /// <summary>
        /// Editor and GOG get concrete modules here; every other platform is left to the base
        /// class's choice.
        /// </summary>
        protected override IAchievementsModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
        {
            switch (a_Platform)
            {
                case SupportedModulePlatforms.Editor:
                    return new EditorAchievementsModule();
                case SupportedModulePlatforms.GOG:
                    return new GOGAchievementsModule();
            }

            return base.GetModuleForPlatform(a_Platform);
        }

        //Uses primary user by default
        public void UpdateAchievementProgress(AchievementData a_Achievement, int a_ValueToAdd = 1)
        {
            // Uses the primary user from ConsoleUserManager; with the default a_ValueToAdd of 1, a
            // call advances the achievement by one step.
            UpdateAchievementProgress(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser, a_Achievement, a_ValueToAdd);
        }

        public void UpdateAchievementProgress(IConsoleUser a_ConsoleUser, AchievementData a_Achievement, int a_ValueToAdd)
        {
            // A null achievement is ignored silently, so modules never receive one through this
            // path.
            if (a_Achievement == null)
            {
                return;
            }

            // Every loaded module receives the same update.
            for (int i = 0; i < m_ModulesList.Count; i++)
            {
                m_ModulesList[i].UpdateAchievementProgress(a_ConsoleUser, a_Achievement, a_ValueToAdd);
            }
        }

        public bool HasCompletedAchievement(AchievementData a_Achievement)
        {
            if (a_Achievement == null)
            {
                return false;
            }

            // Only the first module is consulted; with no modules this returns false rather than
            // throwing.
            return (m_ModulesList.Count > 0) && (m_ModulesList[0].HasCompletedAchievement(a_Achievement));
        }

        public void FireAchievementCompletedNotification(AchievementData a_Achievement)
        {
            if (a_Achievement != null)
            {
                Debug.Log("ACHIEVEMENTS MANAGER: Just received Achievement Completed notification! [ Achievement ID: " + a_Achievement.m_ID + ", Total Progress: " + a_Achievement.m_Total + " ]");

                // The null check matters because invoking a delegate with no subscribers throws
                // NullReferenceException.
                if (OnAchievementCompleted != null)
                {
                    OnAchievementCompleted(a_Achievement);
                }
            }
        }

        public void FireAchievementUpdatedNotification(AchievementData a_Achievement, int a_NewProgress)
        {
            if (a_Achievement != null)
            {
                // Example: new progress 3 on a total of 10 logs "3 / 10".
                Debug.Log("ACHIEVEMENTS MANAGER: Just received Achievement Updated notification! [ Achievement ID: " + a_Achievement.m_ID + ", Total Progress: " + a_NewProgress + " / " + a_Achievement.m_Total + " ]");

                if (OnAchievementProgressed != null)
                {
                    OnAchievementProgressed(a_Achievement, a_NewProgress);
                }
            }
        }
    }

    /// <summary>
    /// Immutable achievement definition; every field is readonly and is set only in the
    /// constructor.
    /// </summary>
    public class AchievementData
    {
        public readonly int      m_ID;
        public readonly string   m_Title;
        /// <summary>
        /// Target progress; IsCompleted compares counts against it.
        /// </summary>
        public readonly int      m_Total;

        public readonly string   m_SteamID;
        public readonly string   m_GooglePlayGamesID;
        public readonly string   m_AppleGameCenterID;

        /// <summary>
        /// Private, so an AchievementData cannot be built from outside without an ID and a total.
        /// </summary>
        private AchievementData() {}

        public AchievementData(int a_ID, string a_Title, int a_Total, string a_SteamID = null, string a_GooglePlayGamesID = null, string a_AppleGameCenterID = null)
        {
            m_ID                = a_ID;
            m_Title             = a_Title;
            m_Total             = a_Total;

            // With no Steam ID, the decimal text of the numeric ID is used instead; for example,
            // ID 7 gives "7".
            if (a_SteamID == null)
            {
                m_SteamID = a_ID.ToString();
            }
            else
            {
                m_SteamID = a_SteamID;
            }

            m_GooglePlayGamesID = a_GooglePlayGamesID;
            m_AppleGameCenterID = a_AppleGameCenterID;
        }

        /// <summary>
        /// The description arguments are accepted but discarded; the Steam ID stays null here, so
        /// the main constructor falls back to the ID text.
        /// </summary>
        [Obsolete]
        public AchievementData(
            int      a_ID,
            string   a_Title,
            string   a_DescriptionUnlocked,
            string   a_DescriptionLocked,
            int      a_Total,
            string   a_GooglePlayGamesID,
            string   a_AppleGameCenterID
        ) : this(
            a_ID,
            a_Title,
            a_Total,
            a_GooglePlayGamesID: a_GooglePlayGamesID,
            a_AppleGameCenterID: a_AppleGameCenterID
        )
        {

        }

        /// <summary>
        /// Same as the overload above, but it reorders the Google Play and Steam IDs into the main
        /// constructor's parameter order.
        /// </summary>
        [Obsolete]
        public AchievementData(
            int      a_ID, 
            string   a_Title, 
            string   a_DescriptionUnlocked, 
            string   a_DescriptionLocked, 
            int      a_Total, 
            string   a_GooglePlayGamesID,
            string   a_SteamID,
            string   a_AppleGameCenterID
        ) : this(
            a_ID,
            a_Title,
            a_Total,
            a_SteamID,
            a_GooglePlayGamesID,
            a_AppleGameCenterID
        )
        {
        }

        /// <summary>
        /// True once a_Count reaches the total: with a total of 5, counts of 5 or 6 are complete
        /// and 4 is not. A total of 0 makes any non-negative count complete.
        /// </summary>
        public bool IsCompleted(int a_Count)
        {
            return a_Count >= m_Total;
        }
    }

    /// <summary>
    /// Each platform module implements this contract; the manager calls these members once it has
    /// selected modules for the platform.
    /// </summary>
    public interface IAchievementsModule : IModularModuleBase
    {
        void UpdateAchievementProgress(IConsoleUser a_ConsoleUser, AchievementData a_Achievement, int a_ValueToAdd);
        bool HasCompletedAchievement(AchievementData a_Achievement);
        int GetAchievementProgress(AchievementData a_Achievement);
    }
}
