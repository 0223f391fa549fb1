/// <summary>
/// What an ObjectiveEvent does.
/// </summary>
public enum ObjectiveEventTypes
{
    SetNewObjective, ObjectiveCompleted, UpdateObjectiveText, ClearAllObjetives, SetIngameObjectiveText
}
