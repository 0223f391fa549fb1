using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A database for story unlockable contents that allows organizing and accessing story text content at runtime.
/// This class serves as a ScriptableObject to store collections of story text that can be unlocked by the player.
/// </summary>
[CreateAssetMenu(fileName = "StoryUnlockablesDB", menuName = "ScriptableObjects/Create Story Unlockables Database", order = 1)]
public class StoryUnlockablesDataBase : ScriptableObject
{
    /// <summary>
    /// The list of story unlockable content entries that define the story text and their associated IDs.
    /// This serves as the source database for all story unlockables in the game.
    /// </summary>
    [SerializeField] 
    private List<StoryUnlockableContent> _storyUnlockableContentList;
    
    /// <summary>
    /// Gets the complete list of story unlockable content entries in this database.
    /// These contain the actual story text and their unique identifiers.
    /// </summary>
    public List<StoryUnlockableContent> StoryUnlockableContentList => _storyUnlockableContentList;
}

/// <summary>
/// Represents a single unlockable story content entry that pairs a unique identifier with story text.
/// This serializable class is used to store individual story paragraphs or sections that the player can unlock.
/// </summary>
[Serializable]
public class StoryUnlockableContent
{
    /// <summary>
    /// The unique identifier for this story content entry.
    /// This ID is used to reference and retrieve this specific story content.
    /// </summary>
    [SerializeField] 
    private string _id;

    /// <summary>
    /// The unique identifier for this story content entry as a read-only property.
    /// </summary>
    public string ID => _id;
    
    /// <summary>
    /// The actual text content of this story unlockable entry.
    /// This text is displayed to the player when this story content is unlocked.
    /// </summary>
    [TextArea]
    public string TextContent;
}
