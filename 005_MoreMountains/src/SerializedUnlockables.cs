/*
 * Save forms for unlockables: one record per unlockable holding its ID, linked item, unlock state,
 * progress and new-unlock flag, plus an array wrapper for the whole set.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializedUnlockable
{
    public string ID;
    public string ItemAttachedID;
    public bool UnlockedStatus;
    public int ProgressCurrent;
    public bool NewlyUnlocked;

    public SerializedUnlockable(string id, string itemID, bool unlockedStatus, int progressCurrent, bool newlyUnlocked)
    {
        ID = id;
        ItemAttachedID = itemID;
        UnlockedStatus = unlockedStatus;
        ProgressCurrent = progressCurrent;
        NewlyUnlocked = newlyUnlocked;
    }

    /// <summary>
    /// The unlockable's LinkID is stored as ItemAttachedID.
    /// </summary>
    public SerializedUnlockable(Unlockable unlockable)
    {
        ID = unlockable.ID;
        ItemAttachedID = unlockable.LinkID;
        UnlockedStatus = unlockable.UnlockedStatus;
        ProgressCurrent = unlockable.ProgressCurrent;
        NewlyUnlocked = unlockable.NewlyUnlocked;
    }
}

[Serializable]
public class SerializedUnlockablesDatabase
{
   public SerializedUnlockable[] Unlockables;
   
}
