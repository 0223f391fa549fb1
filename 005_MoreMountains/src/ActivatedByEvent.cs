/*
 * Invokes a UnityEvent when an ActivationGameEvent whose type matches _gameEvent is broadcast. The
 * component starts listening in Awake and stops in OnDestroy, so destroyed objects stop receiving
 * events.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

public class ActivatedByEvent : MonoBehaviour, MMEventListener<ActivationGameEvent>
{
    [SerializeField] private ActivationGameEventType _gameEvent;
    [SerializeField] private UnityEvent OnEventReceived;
    
    public void OnMMEvent(ActivationGameEvent eventType)
    {
        if (eventType.EventType != _gameEvent) return;
        
        OnEventReceived ?.Invoke();
    }

    void Awake()
    {
        this.MMEventStartListening<ActivationGameEvent>();
    }

    void OnDestroy()
    {
        this.MMEventStopListening<ActivationGameEvent>();
    }
}
