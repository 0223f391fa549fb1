/// <summary>
/// Story events; parsed by name from scene and Fungus data.
/// </summary>
public enum ActivationGameEventType
{
    FirstTimeTravel, FirstTimeUseForestLaboratoryTimeAltar, WakeUpAfterDream, VillageCeremonyCutscene, LostDogFound, SavedHaro, SavedMother, FamilyKidnapped, PortalsDisrupted, DestroyTimeAltarInFathersLab, DesertDragonDefeated, RavenKingDefeated, MeetingGrandmasterClocktowerCutsceneEnd, GrandmasterDefeated
}
