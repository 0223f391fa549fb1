/// <summary>
/// Event payload that names an objective by ID and event type, with a flag asking receivers to drop
/// earlier objectives; the ID defaults to empty.
/// </summary>
public struct ObjectiveEvent
{
    public string ObjectiveID;
    public bool removePreviousObjectives;
    public ObjectiveEventTypes EventType;
   
    public ObjectiveEvent(ObjectiveEventTypes eventType, string objectiveID = "", bool removePrevious = false)
    {
        EventType = eventType;
        ObjectiveID = objectiveID;
        removePreviousObjectives = removePrevious;
    }
}
