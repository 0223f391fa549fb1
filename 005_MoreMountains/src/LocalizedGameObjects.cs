using System;
using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
/// One object per language; LocalizedObject is the current language's, or null when it has none.
/// </summary>
[Serializable]
public class LocalizedGameObjects
{
    [Serializable]
    public class Entry
    {
        public string Language;
        public GameObject Object;
    }

    public Entry[] Entries = new Entry[0];

    public int Length { get { return Entries.Length; } }

    public GameObject this[int index] { get { return Entries[index].Object; } }

    public GameObject LocalizedObject
    {
        get
        {
            foreach (Entry entry in Entries)
            {
                if (entry.Language == LocalizationManager.Language)
                {
                    return entry.Object;
                }
            }
            return null;
        }
    }
}
