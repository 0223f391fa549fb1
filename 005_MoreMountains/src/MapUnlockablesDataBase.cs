/*
 * ScriptableObject asset that holds map unlockable entries, keyed by each entry's ID.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MapUnlockablesDB", menuName = "ScriptableObjects/Create Map Unlockables Database", order = 1)]
public class MapUnlockablesDataBase : ScriptableObject
{
    [SerializeField]
    private List<MapUnlockableContent> _mapUnlockableContentList;

    public List<MapUnlockableContent> MapUnlockableContentList => _mapUnlockableContentList;
}
