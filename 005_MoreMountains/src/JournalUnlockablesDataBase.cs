/*
 * ScriptableObject asset that holds journal unlockable entries. The property returns the live
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "JournalUnlockablesDB", menuName = "ScriptableObjects/Create Journal Unlockables Database", order = 1)]
public class JournalUnlockablesDataBase : ScriptableObject
{
	[SerializeField] 
	private List<JournalUnlockableContent> _journalUnlockableContentList;

	public List<JournalUnlockableContent> JournalUnlockableContentList => _journalUnlockableContentList;
}
