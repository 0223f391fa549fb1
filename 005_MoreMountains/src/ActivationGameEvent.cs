/// <summary>
/// Payload that cutscene helpers broadcast through MMEventManager to announce an
/// ActivationGameEventType.
/// </summary>
public struct ActivationGameEvent
{
    public ActivationGameEventType EventType;
    
    public ActivationGameEvent(ActivationGameEventType eventType)
    {
        EventType = eventType;
    }
}
