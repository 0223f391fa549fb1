/*
 * ScriptableObject asset, made from the asset menu, that holds the collectible unlockable entries.
 * The property returns the list itself rather than a copy.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "CollectiblesUnlockablesDB", menuName = "ScriptableObjects/Create Collectibles Unlockables Database", order = 1)]
public class CollectiblesUnlockablesDataBase : ScriptableObject
{
	[SerializeField] 
	private List<CollectiblesUnlockableContent> _collectiblesUnlockableContentList;

	public List<CollectiblesUnlockableContent> CollectiblesUnlockableContentList => _collectiblesUnlockableContentList;
}
