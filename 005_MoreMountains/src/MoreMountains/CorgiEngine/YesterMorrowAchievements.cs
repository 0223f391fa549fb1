/*
 * Defines the game's forty achievements as static readonly AchievementData fields. Each is built
 * from an id, a name string equal to its field name, and a total. The fields sit in ordinal
 * alphabetical order of their names, and the ids count up from 0 to 39 in that same order with no
 * gaps, so an entry added in its sorted position would shift the id of every entry after it.
 * Thirty-three totals are 1; the other seven ask for 10, 25 or 100.
 */
using JALVIBEX.ConsoleManagers.Achievements;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// The game's achievements, passed to AchievementsManager.UpdateAchievementProgress. Ids follow
    /// this order; a total above 1 is reached by the +1 steps its callers send (SHADOWBANE gets 100
    /// at once once GameManager counts 100 shadows).
    /// </summary>
    public static class YesterMorrowAchievements
    {
        /// <summary>
        /// Total 1: a single +1 step from a caller reaches it, as for every entry here with a total
        /// of 1.
        /// </summary>
        public static readonly AchievementData AMBITIOUS_ARCHIVIST             = new AchievementData(0, "AMBITIOUS_ARCHIVIST", 1);
        public static readonly AchievementData ANGER_DESPAIR_AND_CORRUPTION    = new AchievementData(1, "ANGER_DESPAIR_AND_CORRUPTION", 1);
        /// <summary>
        /// Total 25: it takes twenty-five +1 steps before the total is reached.
        /// </summary>
        public static readonly AchievementData ANIMAL_SAVIOUR                  = new AchievementData(2, "ANIMAL_SAVIOUR", 25);
        public static readonly AchievementData ARSENAL_OF_LIGHT                = new AchievementData(3, "ARSENAL_OF_LIGHT", 1);
        public static readonly AchievementData BODYCHECK                       = new AchievementData(4, "BODYCHECK", 1);
        public static readonly AchievementData BROKEN_WINGS                    = new AchievementData(5, "BROKEN_WINGS", 1);
        public static readonly AchievementData DOWN_THE_WORMHOLE               = new AchievementData(6, "DOWN_THE_WORMHOLE", 1);
        public static readonly AchievementData EVERLIGHT_STAMPEDE              = new AchievementData(7, "EVERLIGHT_STAMPEDE", 1);
        public static readonly AchievementData FAST_AND_FURIOUS                = new AchievementData(8, "FAST_AND_FURIOUS", 1);
        public static readonly AchievementData FIRST_FEMALE_TIMEKEEPER         = new AchievementData(9, "FIRST_FEMALE_TIMEKEEPER", 1);
        public static readonly AchievementData FLASHBANG                       = new AchievementData(10, "FLASHBANG", 1);
        public static readonly AchievementData FREEZE                          = new AchievementData(11, "FREEZE", 1);
        public static readonly AchievementData GROUNDBREAKING                  = new AchievementData(12, "GROUNDBREAKING", 1);
        public static readonly AchievementData GUARDIAN_RESTORED               = new AchievementData(13, "GUARDIAN_RESTORED", 1);
        /// <summary>
        /// Total 10, like LIFE_CLEANSER and PET_CUDDLER: ten +1 steps reach it.
        /// </summary>
        public static readonly AchievementData GUIDING_LIGHTS                  = new AchievementData(14, "GUIDING_LIGHTS", 10);
        public static readonly AchievementData HIGH_GROUND_COVERED             = new AchievementData(15, "HIGH_GROUND_COVERED", 1);
        public static readonly AchievementData ICE_HELD_ITS_GROUND             = new AchievementData(16, "ICE_HELD_ITS_GROUND", 1);
        public static readonly AchievementData INDOMITABLE                     = new AchievementData(17, "INDOMITABLE", 1);
        /// <summary>
        /// Id 18, total 10: ten +1 steps reach it.
        /// </summary>
        public static readonly AchievementData LIFE_CLEANSER                   = new AchievementData(18, "LIFE_CLEANSER", 10);
        public static readonly AchievementData LIGHT_CANT_HURT_LIGHT           = new AchievementData(19, "LIGHT_CANT_HURT_LIGHT", 1);
        public static readonly AchievementData LIKE_A_FLY_BEATING_A_SPIDER     = new AchievementData(20, "LIKE_A_FLY_BEATING_A_SPIDER", 1);
        public static readonly AchievementData LOREMISTRESS                    = new AchievementData(21, "LOREMISTRESS", 1);
        public static readonly AchievementData NATURE_WILL_HEAL_IN_TIME        = new AchievementData(22, "NATURE_WILL_HEAL_IN_TIME", 1);
        public static readonly AchievementData NOT_EVEN_STONE_WILL_PROTECT_YOU = new AchievementData(23, "NOT_EVEN_STONE_WILL_PROTECT_YOU", 1);
        /// <summary>
        /// Comes after NOT_EVEN_STONE_WILL_PROTECT_YOU because 'T' sorts before '_' in ordinal
        /// order, which is why their ids are 23 and 24.
        /// </summary>
        public static readonly AchievementData NO_UNAUTHORIZED_ENTRY_ALLOWED   = new AchievementData(24, "NO_UNAUTHORIZED_ENTRY_ALLOWED", 1);
        /// <summary>
        /// The four PET_ entries have ids 25 to 28 and totals of 10, 25, 1 and 1, each in its own
        /// AchievementData.
        /// </summary>
        public static readonly AchievementData PET_CUDDLER                     = new AchievementData(25, "PET_CUDDLER", 10);
        public static readonly AchievementData PET_LOVER                       = new AchievementData(26, "PET_LOVER", 25);
        public static readonly AchievementData PET_PAL                         = new AchievementData(27, "PET_PAL", 1);
        public static readonly AchievementData PET_PETTER_PETER                = new AchievementData(28, "PET_PETTER_PETER", 1);
        public static readonly AchievementData PIERCE_THE_DARKNESS             = new AchievementData(29, "PIERCE_THE_DARKNESS", 1);
        /// <summary>
        /// Id 30, total 1; up to here each id still equals its field's zero-based position in the
        /// list.
        /// </summary>
        public static readonly AchievementData RELICS_OF_THE_ANCIENT_WORLD     = new AchievementData(30, "RELICS_OF_THE_ANCIENT_WORLD", 1);
        public static readonly AchievementData RESILIENT                       = new AchievementData(31, "RESILIENT", 1);
        public static readonly AchievementData RUNIC_CARTOGRAPHY               = new AchievementData(32, "RUNIC_CARTOGRAPHY", 1);
        /// <summary>
        /// Id 33, total 100, reached by a single step of 100; SHADOW_REPELLANT, next, has its own
        /// id 34 and a total of 1.
        /// </summary>
        public static readonly AchievementData SHADOWBANE                      = new AchievementData(33, "SHADOWBANE", 100);
        public static readonly AchievementData SHADOW_REPELLANT                = new AchievementData(34, "SHADOW_REPELLANT", 1);
        public static readonly AchievementData SPARK_OF_HOPE                   = new AchievementData(35, "SPARK_OF_HOPE", 1);
        /// <summary>
        /// Id 36, total 100, without SHADOWBANE's single-step sending: it needs a hundred +1 steps.
        /// </summary>
        public static readonly AchievementData THEY_SEE_ME_ROLLIN              = new AchievementData(36, "THEY_SEE_ME_ROLLIN", 100);
        public static readonly AchievementData THE_FIRST_GRANDMISTRESS         = new AchievementData(37, "THE_FIRST_GRANDMISTRESS", 1);
        public static readonly AchievementData THE_PRICE_OF_PEACE              = new AchievementData(38, "THE_PRICE_OF_PEACE", 1);
        /// <summary>
        /// Id 39 closes the range, giving forty ids from 0 with none skipped or repeated.
        /// </summary>
        public static readonly AchievementData WINDS_HAVENT_DIED_YET           = new AchievementData(39, "WINDS_HAVENT_DIED_YET", 1);
    }
}
