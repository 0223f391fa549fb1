/*
 * Serializable record for a plain unlockable: an ID, a display name and free text.
 */
using System;
using UnityEngine;

[Serializable]
public class GenericUnlockableContent
{
	[SerializeField]
	protected string _id;
	[SerializeField]
	protected string _entryName;
	[TextArea]
	public string TextContent;

	public string ID => _id;
	public string EntryName => _entryName;
}
