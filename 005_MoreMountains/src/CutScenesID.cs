/// <summary>
/// Names each cutscene by a value taken from declaration order, starting at 0 with
/// ForestVillageCeremony; the area comments group members but do not affect the numbers.
/// </summary>
public enum CutScenesID
{
    //FOREST AREA
    ForestVillageCeremony,
    ForestFallToStatue,
    BossWormEnd,
    BossWormLastHit,
    ForestTimeTravelStatue,

    //ARENA GRANDMAAAAASTA
    EvelevatorToGrandmasterArenaStart, 
    EvelevatorToGrandmasterArenaTransition, 
    GrandmasterArenaOutro,

    //WATER AREA
    TormentorKidnapsFamily,
    TormentorDestroysWall,

    KikoWallJump,
    GrandMasterAndFather,       
    FloodedGardensMudPumpActivation,

    //DESERT AREA
    DesertVillageAirship,
    GreenWormCorrupted,         
    GiantWormForeshadowing,    
    GiantWormForeshadowing2,    
    SavedHaro,                  

    //EXTRA WORMS
    TempleOfRebirthPast,
    TempleOfRebirthFuture,
    WaterfallsIntroPast,
    WaterfallsIntroFuture,
    WaterfallsCleansed,

    //BOSSSES
    CorruptorIntro,
    TormentorIntro,
    TormentorOutro,
    FreeMother,
    ExitTormentorArena,
    KikoGoAfterTormentor,       
    DesertDragonArenaEnd,
    DesertDragonGoodbye,
    RavenKingArenaIntro,
    RavenKingArenaOutro,
    DragonMeeting,
    CorruptorOutro,

    //ICE AREA
    GrandMasterArchivesMeeting,
    SurvivorsRescued,           
    HaroSavedBackHome,          
    MeetingGrandMasterWaterfalls,
    TeleportAfterRavenDefeated,
    IceVillageIntro,            
    MeetingFatherIceVillage,

    //END
    EndGameGoodEnding,
    EndGameSadEnding,
    EndGamePart2,
    MeetingInjuredFather,

    //EXTRA
    PortalsDisrupted,
    FatherTravelClocktower,     
    SummoningPortalsIntro,
    StartGame,
    DogFound,
    ShadowCorruptionChase,
    ActivateLanternElevatorStandingStones, 
    Guardian2ndDialog,
    StoneFaceBombAbility,

    //DRAGON STORM SEQUENCE
    DragonChaseStart,
    DragonChaseStartFirstTime,

    //FINAL OF THE GAME
    TeleportToConduitAfterDefeatingGM,
}
