/*
 * Base for rune tablets that redraw their slots from saved progress. It listens to CorgiEngine
 * events from Awake to OnDestroy and becomes initialized on the LevelLoadedAndPlaying event. From
 * then on it refreshes on each such event and each time it is re-enabled. CheckCollectedRunes does
 * nothing here; subclasses fill in the slots.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class GuardianRuneTablet : MonoBehaviour
    , MMEventListener<CorgiEngineEvent>
{
    [SerializeField]
    protected RuneInTablet[] _collectedRunes;
    [SerializeField]
    protected UnityEngine.Experimental.Rendering.Universal.Light2D _completedLight;

    protected bool _isInitialized = false;

    public void Awake()
    {
        this.MMEventStartListening<CorgiEngineEvent>();
    }

    public void OnDestroy()
    {
        this.MMEventStopListening<CorgiEngineEvent>();
    }
    public void OnEnable()
    {
        if (_isInitialized)
        {
            this.CheckCollectedRunes();
        }
    }

    public void Initialize()
    {
        _isInitialized = true;
        this.CheckCollectedRunes();
    }

    public virtual void CheckCollectedRunes()
    {      
    }

    public void OnMMEvent(CorgiEngineEvent corgieEngineEvent)
    {
        if (corgieEngineEvent.EventType == CorgiEngineEventTypes.LevelLoadedAndPlaying)
        {
            Initialize();
        }
    }
}
