/*
 * Serializable snapshot of player progress: dream and time flags, health, unlocked abilities,
 * current weapon, objectives, last checkpoint, which abilities were used, counters and island
 * story completion.
 */
using System;
using System.Collections.Generic;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Holds data only, with no checks, so keeping values consistent, such as health within
    /// maximumHealth, is up to the code that fills it.
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        public bool isDream;
        public bool isInFuture;
        public float dayTime;

        public int health;
        public int maximumHealth;

        public bool isDoubleJumpEnabled;
        public bool isDashEnabled;
        public bool isMegastompEnabled;
        public bool isWallJumpEnabled;
        public bool isBombEnabled;
        public bool isTimeFreezeEnabled;
        public bool isEnergyLightEnabled;
        public int ancientInterfaceCrystalCollectoryLevel;

        /// <summary>
        /// The weapon is stored by name, as a string, not as an object reference.
        /// </summary>
        public string currentWeaponName;

        public List<SerializedObjective> currentObjectivesSerialized;
        public SerializedObjectivesDataBase serializedObjectivesDatabase;

        /// <summary>
        /// The checkpoint is kept both as an id string and as a name, plus a level number and a
        /// location name.
        /// </summary>
        public string checkPointGUID;
        public string checkPointName;
        public int checkpointLevelId;
        public string CheckpointLocationName;

        /// <summary>
        /// These flags are separate from the is...Enabled unlock flags above: an ability can be
        /// unlocked and still not yet used.
        /// </summary>
        public bool DashUsed;
        public bool DoubleJumpUsed;
        public bool MegaStompUsed;
        public bool TimeFreezeUsed;
        public bool BombUsed;
        public bool LightUsed;
        
        public int ShadowsKilledCounter;
        public int AnimalsPetCounter;
        
        public bool CompletedForestIslandStory;
        public bool CompletedDesertIslandStory;
        public bool CompletedIceIslandStory;

        public bool isFirstTimeTravelActivated;
    }
}
