/*
 * Abstract base for an in-game panel that builds content entries from an unlockables database and
 * reacts to unlockable and engine events. Subclasses supply the whole lifecycle and every event
 * handler. Entry buttons keep a reference to this controller and call PopulateContent with their
 * content when clicked.
 */
using UnityEngine;
using MoreMountains.Tools;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;

public abstract class InGameGenericController : MonoBehaviour, MMEventListener<UnlockablesEvent>, MMEventListener<CorgiEngineEvent>
{

    [SerializeField]
    protected GenericUnlockablesDataBase _unlockablesDB;

    [SerializeField]
    protected InGameGenericContentEntry _entryPrefab;

    [SerializeField]
    protected InGameGenericContentController _content;

    [SerializeField]
    protected GameObject _tabNewsIcon;
    /// <summary>
    /// Keyed by string ID and never allocated here, so a subclass must create it before adding or
    /// looking up entries.
    /// </summary>
    protected Dictionary<string, InGameGenericContentEntry> _entriesDictionary;

    protected abstract void Start();

    protected abstract void Initialize();

    protected abstract void OnEnable();

    protected abstract void OnDisable();

    /// <summary>
    /// Initializes the category containers and the totals for each category type.
    /// </summary>
    protected abstract void CategoriesInitialization();

    /// <summary>
    /// Initializes all the generic entries from their respective list dictionaries
    /// </summary>
    protected abstract void EntriesInitialization();

    protected abstract void CheckNewsIconVisibilidy();

    public abstract void OnMMEvent(UnlockablesEvent unlockableEvent);

    public abstract void OnMMEvent(CorgiEngineEvent corgieEngineEvent);

    public abstract void PopulateContent(GenericUnlockableContent content);
}
