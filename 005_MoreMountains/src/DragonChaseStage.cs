/// <summary>
/// Orders the three chase stages, so stage1 is 0 and stage3 is 2.
/// </summary>
public enum DragonChaseStage
{
    stage1,
    stage2,
    stage3
}
