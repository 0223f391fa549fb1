/*
 * ScriptableObject asset, made from the editor's asset menu, that holds the Beastiary unlockable
 * entries. The property returns the serialized list itself, so callers can change its contents.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BeastiaryUnlockablesDB", menuName = "ScriptableObjects/Create Beastiary Unlockables Database", order = 1)]
public class BeastiaryUnlockablesDataBase : ScriptableObject
{
	[SerializeField] 
	private List<BeastiaryUnlockableContent> _beastiaryUnlockableContentList;

	public List<BeastiaryUnlockableContent> BeastiaryUnlockableContentList => _beastiaryUnlockableContentList;
}
