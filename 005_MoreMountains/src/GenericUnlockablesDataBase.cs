/*
 * ScriptableObject asset that holds generic unlockable entries. The list is protected, so
 * subclasses can reach it.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GenericUnlockablesDB", menuName = "ScriptableObjects/Generic Unlockables Database", order = 1)]
public class GenericUnlockablesDataBase : ScriptableObject
{
	[SerializeField] protected List<GenericUnlockableContent> _genericUnlockableContentList;

	public List<GenericUnlockableContent> GenericUnlockableContentList => _genericUnlockableContentList;
}
