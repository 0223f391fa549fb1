/// <summary>
/// Supplies the lookup keys for the game's localized text as compile-time string constants, grouped
/// by area: bestiary, collectibles, credits, game text, journal, locations, maps, menus and
/// objectives. The class is static and holds only const string fields, so it has no state, no setup
/// and no call order; a caller reads a field and passes the string on. Apart from the first field,
/// every value is a dotted path whose first segment names its area, for example
/// "BESTIARY.ENTRY.Crab" or "MENUS.PauseMenu.Resume". C# copies a const value into each place that
/// uses it, so the string, not the field name, is what any lookup receives.
/// </summary>
public static class LocalizationStringsConstants {

    /// <summary>
    /// This value has a different shape from every other one in the class: it has no dots and
    /// contains spaces and a trailing exclamation mark, so it equals none of the keys below. The
    /// class never reads it itself, so what it is shown for depends on its callers. Keeping new
    /// keys in the dotted form keeps them distinct from this string.
    /// </summary>
    public const string UNASSIGNED_STRING = "UNASSIGNED STRING!";

    #region Bestiary Strings
    /// <summary>
    /// Bestiary keys come in two blocks of 45. The ENTRY block starts here, and the CONTENT block
    /// after it lists the same creatures in the same order. No code here ties an ENTRY field to its
    /// CONTENT partner; the pairing rests only on naming and position. A creature added to one
    /// block needs a matching field at the same place in the other, or the two blocks stop lining
    /// up.
    /// </summary>
    public const string BESTIARY_ENTRY_GREEN_WORM = "BESTIARY.ENTRY.GreenWorm";
    public const string BESTIARY_ENTRY_SPIKED_WORM = "BESTIARY.ENTRY.SpikedWorm";
    public const string BESTIARY_ENTRY_ROLLING_WORM = "BESTIARY.ENTRY.RollingWorm";
    public const string BESTIARY_ENTRY_HUGE_SPIDER = "BESTIARY.ENTRY.HugeSpider";
    public const string BESTIARY_ENTRY_BAT = "BESTIARY.ENTRY.Bat";
    public const string BESTIARY_ENTRY_SNAKE = "BESTIARY.ENTRY.Snake";
    public const string BESTIARY_ENTRY_MUDGUY = "BESTIARY.ENTRY.Mudguy";
    public const string BESTIARY_ENTRY_MEAT_FLY = "BESTIARY.ENTRY.MeatFly";
    public const string BESTIARY_ENTRY_BOMBARDIER_FLY = "BESTIARY.ENTRY.BombardierFly";
    public const string BESTIARY_ENTRY_TWO_HEADED_SNAKE = "BESTIARY.ENTRY.TwoHeadedSnake";
    public const string BESTIARY_ENTRY_BULL_FROG = "BESTIARY.ENTRY.BullFrog";
    public const string BESTIARY_ENTRY_CRAWLER = "BESTIARY.ENTRY.Crawler";
    public const string BESTIARY_ENTRY_ALPHA_CRAWLER = "BESTIARY.ENTRY.AlphaCrawler";
    public const string BESTIARY_ENTRY_HORNET = "BESTIARY.ENTRY.Hornet";
    public const string BESTIARY_ENTRY_DARK_HORNET = "BESTIARY.ENTRY.DarkHornet";
    public const string BESTIARY_ENTRY_DESERT_FROG = "BESTIARY.ENTRY.DesertFrog";
    /// <summary>
    /// Related creatures sit next to each other within the block: the crabs here, the three Panzer
    /// beetles just below and the hermit crab queen and worker further on. Placing a new creature
    /// beside its kin in both blocks keeps a line-by-line comparison of ENTRY and CONTENT
    /// straightforward.
    /// </summary>
    public const string BESTIARY_ENTRY_CRAB = "BESTIARY.ENTRY.Crab";
    public const string BESTIARY_ENTRY_CRUSHER_CRAB = "BESTIARY.ENTRY.CrusherCrab";
    public const string BESTIARY_ENTRY_SHELLCRAB = "BESTIARY.ENTRY.Shellcrab";
    public const string BESTIARY_ENTRY_PANZER_PUNK_BEETLE = "BESTIARY.ENTRY.PanzerPunkBeetle";
    public const string BESTIARY_ENTRY_PANZER_RAM_BEETLE = "BESTIARY.ENTRY.PanzerRamBeetle";
    public const string BESTIARY_ENTRY_PANZER_BURST_BEETLE = "BESTIARY.ENTRY.PanzerBurstBeetle";
    public const string BESTIARY_ENTRY_SAND_WORM = "BESTIARY.ENTRY.SandWorm";
    public const string BESTIARY_ENTRY_ICEMASON_BEETLE = "BESTIARY.ENTRY.IcemasonBeetle";
    public const string BESTIARY_ENTRY_ICEHORN_BEETLE = "BESTIARY.ENTRY.IcehornBeetle";
    public const string BESTIARY_ENTRY_ICE_FROG = "BESTIARY.ENTRY.IceFrog";
    public const string BESTIARY_ENTRY_HERMIT_CRAB_QUEEN = "BESTIARY.ENTRY.HermitCrabQueen";
    public const string BESTIARY_ENTRY_HERMIT_CRAB_WORKER = "BESTIARY.ENTRY.HermitCrabWorker";
    public const string BESTIARY_ENTRY_SNOWBALL_BEETLE = "BESTIARY.ENTRY.SnowballBeetle";
    public const string BESTIARY_ENTRY_RAVEN = "BESTIARY.ENTRY.Raven";
    public const string BESTIARY_ENTRY_SHRAPNEL_BEETLE = "BESTIARY.ENTRY.ShrapnelBeetle";
    public const string BESTIARY_ENTRY_SHADELING = "BESTIARY.ENTRY.Shadeling";
    public const string BESTIARY_ENTRY_GLOOM = "BESTIARY.ENTRY.Gloom";
    public const string BESTIARY_ENTRY_GRABBER = "BESTIARY.ENTRY.Grabber";
    public const string BESTIARY_ENTRY_MURK = "BESTIARY.ENTRY.Murk";
    public const string BESTIARY_ENTRY_EVIL_EYE = "BESTIARY.ENTRY.EvilEye";
    public const string BESTIARY_ENTRY_SHADOW_FIEND = "BESTIARY.ENTRY.ShadowFiend";
    public const string BESTIARY_ENTRY_SHADOW_HORROR = "BESTIARY.ENTRY.ShadowHorror";
    /// <summary>
    /// The last seven ENTRY keys run from GiantWorm to CorruptedGrandMaster. Their CONTENT partners
    /// close the CONTENT block in the same order, so the final seven fields of each block
    /// correspond one to one.
    /// </summary>
    public const string BESTIARY_ENTRY_GIANT_WORM = "BESTIARY.ENTRY.GiantWorm";
    public const string BESTIARY_ENTRY_CORRUPTOR = "BESTIARY.ENTRY.Corruptor";
    public const string BESTIARY_ENTRY_DESERT_DRAGON = "BESTIARY.ENTRY.DesertDragon";
    public const string BESTIARY_ENTRY_TORMENTOR = "BESTIARY.ENTRY.Tormentor";
    public const string BESTIARY_ENTRY_RAVEN_KING = "BESTIARY.ENTRY.RavenKing";
    public const string BESTIARY_ENTRY_SHADOW_GENERAL = "BESTIARY.ENTRY.ShadowGeneral";
    public const string BESTIARY_ENTRY_CORRUPTED_GRAND_MASTER = "BESTIARY.ENTRY.CorruptedGrandMaster";
    /// <summary>
    /// Here the second segment reads CONTENT where the block above reads ENTRY, as in
    /// "BESTIARY.CONTENT.Bat" beside "BESTIARY.ENTRY.Bat". The two are independent constants, so
    /// editing one value leaves its partner unchanged, and no field here combines the pair.
    /// </summary>
    public const string BESTIARY_CONTENT_GREEN_WORM = "BESTIARY.CONTENT.GreenWorm";
    public const string BESTIARY_CONTENT_SPIKED_WORM = "BESTIARY.CONTENT.SpikedWorm";
    public const string BESTIARY_CONTENT_ROLLING_WORM = "BESTIARY.CONTENT.RollingWorm";
    public const string BESTIARY_CONTENT_HUGE_SPIDER = "BESTIARY.CONTENT.HugeSpider";
    public const string BESTIARY_CONTENT_BAT = "BESTIARY.CONTENT.Bat";
    public const string BESTIARY_CONTENT_SNAKE = "BESTIARY.CONTENT.Snake";
    public const string BESTIARY_CONTENT_MUDGUY = "BESTIARY.CONTENT.Mudguy";
    public const string BESTIARY_CONTENT_MEATFLY = "BESTIARY.CONTENT.Meatfly";
    public const string BESTIARY_CONTENT_BOMBARDIER_FLY = "BESTIARY.CONTENT.BombardierFly";
    public const string BESTIARY_CONTENT_TWO_HEADED_SNAKE = "BESTIARY.CONTENT.TwoHeadedSnake";
    public const string BESTIARY_CONTENT_BULL_FROG = "BESTIARY.CONTENT.BullFrog";
    public const string BESTIARY_CONTENT_CRAWLER = "BESTIARY.CONTENT.Crawler";
    public const string BESTIARY_CONTENT_ALPHA_CRAWLER = "BESTIARY.CONTENT.AlphaCrawler";
    public const string BESTIARY_CONTENT_HORNET = "BESTIARY.CONTENT.Hornet";
    public const string BESTIARY_CONTENT_DARK_HORNET = "BESTIARY.CONTENT.DarkHornet";
    public const string BESTIARY_CONTENT_DESERT_FROG = "BESTIARY.CONTENT.DesertFrog";
    public const string BESTIARY_CONTENT_CRAB = "BESTIARY.CONTENT.Crab";
    public const string BESTIARY_CONTENT_CRUSHER_CRAB = "BESTIARY.CONTENT.CrusherCrab";
    public const string BESTIARY_CONTENT_SHELLCRAB = "BESTIARY.CONTENT.Shellcrab";
    public const string BESTIARY_CONTENT_PANZER_PUNK_BEETLE = "BESTIARY.CONTENT.PanzerPunkBeetle";
    public const string BESTIARY_CONTENT_PANZER_RAM_BEETLE = "BESTIARY.CONTENT.PanzerRamBeetle";
    public const string BESTIARY_CONTENT_PANZER_BURST_BEETLE = "BESTIARY.CONTENT.PanzerBurstBeetle";
    public const string BESTIARY_CONTENT_SAND_WORM = "BESTIARY.CONTENT.SandWorm";
    public const string BESTIARY_CONTENT_ICEMASON_BEETLE = "BESTIARY.CONTENT.IcemasonBeetle";
    public const string BESTIARY_CONTENT_ICEHORN_BEETLE = "BESTIARY.CONTENT.IcehornBeetle";
    public const string BESTIARY_CONTENT_ICE_FROG = "BESTIARY.CONTENT.IceFrog";
    public const string BESTIARY_CONTENT_HERMIT_CRAB_QUEEN = "BESTIARY.CONTENT.HermitCrabQueen";
    public const string BESTIARY_CONTENT_HERMIT_CRAB_WORKER = "BESTIARY.CONTENT.HermitCrabWorker";
    public const string BESTIARY_CONTENT_SNOWBALL_BEETLE = "BESTIARY.CONTENT.SnowballBeetle";
    public const string BESTIARY_CONTENT_RAVEN = "BESTIARY.CONTENT.Raven";
    public const string BESTIARY_CONTENT_SHRAPNEL_BEETLE = "BESTIARY.CONTENT.ShrapnelBeetle";
    public const string BESTIARY_CONTENT_SHADELING = "BESTIARY.CONTENT.Shadeling";
    public const string BESTIARY_CONTENT_GLOOM = "BESTIARY.CONTENT.Gloom";
    public const string BESTIARY_CONTENT_GRABBER = "BESTIARY.CONTENT.Grabber";
    public const string BESTIARY_CONTENT_MURK = "BESTIARY.CONTENT.Murk";
    public const string BESTIARY_CONTENT_EVIL_EYE = "BESTIARY.CONTENT.EvilEye";
    public const string BESTIARY_CONTENT_SHADOW_FIEND = "BESTIARY.CONTENT.ShadowFiend";
    public const string BESTIARY_CONTENT_SHADOW_HORROR = "BESTIARY.CONTENT.ShadowHorror";
    public const string BESTIARY_CONTENT_GIANT_WORM = "BESTIARY.CONTENT.GiantWorm";
    public const string BESTIARY_CONTENT_CORRUPTOR = "BESTIARY.CONTENT.Corruptor";
    public const string BESTIARY_CONTENT_DESERT_DRAGON = "BESTIARY.CONTENT.DesertDragon";
    public const string BESTIARY_CONTENT_TORMENTOR = "BESTIARY.CONTENT.Tormentor";
    public const string BESTIARY_CONTENT_RAVEN_KING = "BESTIARY.CONTENT.RavenKing";
    public const string BESTIARY_CONTENT_SHADOW_GENERAL = "BESTIARY.CONTENT.ShadowGeneral";
    public const string BESTIARY_CONTENT_CORRUPTED_GRAND_MASTER = "BESTIARY.CONTENT.CorruptedGrandMaster";
    #endregion

    #region Collectibles Strings
    /// <summary>
    /// Mushroom collectibles are numbered rather than named: ten ENTRY keys, Character1 to
    /// Character10, then ten CONTENT keys with the same numbering. The number is fused to the word
    /// Character, so mushroom 10 is "COLLECTIBLE.MUSHROOM.ENTRY.Character10". The journal keys
    /// below instead give the number a segment of its own.
    /// </summary>
    public const string COLLECTIBLE_MUSHROOM_ENTRY_CHARACTER1 = "COLLECTIBLE.MUSHROOM.ENTRY.Character1";
    public const string COLLECTIBLE_MUSHROOM_ENTRY_CHARACTER2 = "COLLECTIBLE.MUSHROOM.ENTRY.Character2";
    public const string COLLECTIBLE_MUSHROOM_ENTRY_CHARACTER3 = "COLLECTIBLE.MUSHROOM.ENTRY.Character3";
    public const string COLLECTIBLE_MUSHROOM_ENTRY_CHARACTER4 = "COLLECTIBLE.MUSHROOM.ENTRY.Character4";
    public const string COLLECTIBLE_MUSHROOM_ENTRY_CHARACTER5 = "COLLECTIBLE.MUSHROOM.ENTRY.Character5";
    public const string COLLECTIBLE_MUSHROOM_ENTRY_CHARACTER6 = "COLLECTIBLE.MUSHROOM.ENTRY.Character6";
    public const string COLLECTIBLE_MUSHROOM_ENTRY_CHARACTER7 = "COLLECTIBLE.MUSHROOM.ENTRY.Character7";
    public const string COLLECTIBLE_MUSHROOM_ENTRY_CHARACTER8 = "COLLECTIBLE.MUSHROOM.ENTRY.Character8";
    public const string COLLECTIBLE_MUSHROOM_ENTRY_CHARACTER9 = "COLLECTIBLE.MUSHROOM.ENTRY.Character9";
    public const string COLLECTIBLE_MUSHROOM_ENTRY_CHARACTER10 = "COLLECTIBLE.MUSHROOM.ENTRY.Character10";
    /// <summary>
    /// The ten CONTENT keys start here and match the ENTRY keys above number for number, so
    /// CONTENT.Character7 is the partner of ENTRY.Character7.
    /// </summary>
    public const string COLLECTIBLE_MUSHROOM_CONTENT_CHARACTER1 = "COLLECTIBLE.MUSHROOM.CONTENT.Character1";
    public const string COLLECTIBLE_MUSHROOM_CONTENT_CHARACTER2 = "COLLECTIBLE.MUSHROOM.CONTENT.Character2";
    public const string COLLECTIBLE_MUSHROOM_CONTENT_CHARACTER3 = "COLLECTIBLE.MUSHROOM.CONTENT.Character3";
    public const string COLLECTIBLE_MUSHROOM_CONTENT_CHARACTER4 = "COLLECTIBLE.MUSHROOM.CONTENT.Character4";
    public const string COLLECTIBLE_MUSHROOM_CONTENT_CHARACTER5 = "COLLECTIBLE.MUSHROOM.CONTENT.Character5";
    public const string COLLECTIBLE_MUSHROOM_CONTENT_CHARACTER6 = "COLLECTIBLE.MUSHROOM.CONTENT.Character6";
    public const string COLLECTIBLE_MUSHROOM_CONTENT_CHARACTER7 = "COLLECTIBLE.MUSHROOM.CONTENT.Character7";
    public const string COLLECTIBLE_MUSHROOM_CONTENT_CHARACTER8 = "COLLECTIBLE.MUSHROOM.CONTENT.Character8";
    public const string COLLECTIBLE_MUSHROOM_CONTENT_CHARACTER9 = "COLLECTIBLE.MUSHROOM.CONTENT.Character9";
    public const string COLLECTIBLE_MUSHROOM_CONTENT_CHARACTER10 = "COLLECTIBLE.MUSHROOM.CONTENT.Character10";
    /// <summary>
    /// Artifact keys use the same ENTRY-then-CONTENT layout, with nine items in each run, named
    /// after the artifact rather than numbered. Both collectible kinds share one shape:
    /// COLLECTIBLE, then the kind, then ENTRY or CONTENT, then the item name.
    /// </summary>
    public const string COLLECTIBLE_ARTIFACT_ENTRY_WORDLOCK = "COLLECTIBLE.ARTIFACT.ENTRY.Wordlock";
    public const string COLLECTIBLE_ARTIFACT_ENTRY_ROBINS_WRENCH = "COLLECTIBLE.ARTIFACT.ENTRY.RobinsWrench";
    public const string COLLECTIBLE_ARTIFACT_ENTRY_PRISM_ARROWS = "COLLECTIBLE.ARTIFACT.ENTRY.PrismArrows";
    public const string COLLECTIBLE_ARTIFACT_ENTRY_THE_CURSED_MUSIC_BOX = "COLLECTIBLE.ARTIFACT.ENTRY.TheCursedMusicBox";
    public const string COLLECTIBLE_ARTIFACT_ENTRY_ANTIQUE_BLADED_SHOVEL = "COLLECTIBLE.ARTIFACT.ENTRY.AntiqueBladedShovel";
    public const string COLLECTIBLE_ARTIFACT_ENTRY_RUNIC_SLATE = "COLLECTIBLE.ARTIFACT.ENTRY.RunicSlate";
    public const string COLLECTIBLE_ARTIFACT_ENTRY_BROKEN_TWO_BARREL_JETPACK = "COLLECTIBLE.ARTIFACT.ENTRY.BrokenTwoBarrelJetpack";
    public const string COLLECTIBLE_ARTIFACT_ENTRY_CLOUD_IN_ABOTTLE = "COLLECTIBLE.ARTIFACT.ENTRY.CloudInABottle";
    public const string COLLECTIBLE_ARTIFACT_ENTRY_GRANDMASTERS_STAFF = "COLLECTIBLE.ARTIFACT.ENTRY.GrandmastersStaff";
    /// <summary>
    /// These are the CONTENT partners of the nine artifact ENTRY keys, in the same order from
    /// Wordlock to GrandmastersStaff.
    /// </summary>
    public const string COLLECTIBLE_ARTIFACT_CONTENT_WORDLOCK = "COLLECTIBLE.ARTIFACT.CONTENT.Wordlock";
    public const string COLLECTIBLE_ARTIFACT_CONTENT_ROBINS_WRENCH = "COLLECTIBLE.ARTIFACT.CONTENT.RobinsWrench";
    public const string COLLECTIBLE_ARTIFACT_CONTENT_PRISM_ARROWS = "COLLECTIBLE.ARTIFACT.CONTENT.PrismArrows";
    public const string COLLECTIBLE_ARTIFACT_CONTENT_THE_CURSED_MUSIC_BOX = "COLLECTIBLE.ARTIFACT.CONTENT.TheCursedMusicBox";
    public const string COLLECTIBLE_ARTIFACT_CONTENT_ANTIQUE_BLADED_SHOVEL = "COLLECTIBLE.ARTIFACT.CONTENT.AntiqueBladedShovel";
    public const string COLLECTIBLE_ARTIFACT_CONTENT_RUNIC_SLATE = "COLLECTIBLE.ARTIFACT.CONTENT.RunicSlate";
    public const string COLLECTIBLE_ARTIFACT_CONTENT_BROKEN_TWO_BARREL_JETPACK = "COLLECTIBLE.ARTIFACT.CONTENT.BrokenTwoBarrelJetpack";
    public const string COLLECTIBLE_ARTIFACT_CONTENT_CLOUD_IN_ABOTTLE = "COLLECTIBLE.ARTIFACT.CONTENT.CloudInABottle";
    public const string COLLECTIBLE_ARTIFACT_CONTENT_GRANDMASTERS_STAFF = "COLLECTIBLE.ARTIFACT.CONTENT.GrandmastersStaff";
    #endregion

    #region Credits Strings
    /// <summary>
    /// The credits area has just two keys. The first is a single segment with no dot, and it is
    /// also the leading text of the second, "CREDITS.THANKS". They are separate constants, and
    /// nothing here relates them beyond that shared prefix.
    /// </summary>
    public const string CREDITS = "CREDITS";
    public const string CREDITS_THANKS = "CREDITS.THANKS";
    #endregion

    #region Game Text Strings
    /// <summary>
    /// Game text keys have no middle category segment. The second segment is the whole name, as in
    /// "GAMETEXT.SavedGame", unlike the bestiary and collectible keys, which put ENTRY or CONTENT
    /// between the area and the name.
    /// </summary>
    public const string GAMETEXT_SAVED_GAME = "GAMETEXT.SavedGame";
    public const string GAMETEXT_HEART_PIECE_COLLECTED = "GAMETEXT.HeartPieceCollected";
    public const string GAMETEXT_HEART_PIECES = "GAMETEXT.HeartPieces";
    public const string GAMETEXT_CHANGE_INTO_THE_FUTURE = "GAMETEXT.ChangeIntoTheFuture";
    public const string GAMETEXT_CHANGE_INTO_THE_PAST = "GAMETEXT.ChangeIntoThePast";
    /// <summary>
    /// Fourteen keys from here through BestiaryUnlocked end in Unlocked. The first seven run from
    /// EverSight to TimeFreeze. The rest cover map fragments, crystals, shards, collectibles, the
    /// journal, story and the bestiary. Each is its own string, so any new unlockable needs its own
    /// field.
    /// </summary>
    public const string GAMETEXT_EVER_SIGHT_UNLOCKED = "GAMETEXT.EverSightUnlocked";
    public const string GAMETEXT_DASH_UNLOCKED = "GAMETEXT.DashUnlocked";
    public const string GAMETEXT_DOUBLE_JUMP_UNLOCKED = "GAMETEXT.DoubleJumpUnlocked";
    public const string GAMETEXT_ENERGY_BOMB_UNLOCKED = "GAMETEXT.EnergyBombUnlocked";
    public const string GAMETEXT_ENERGY_LIGHT_UNLOCKED = "GAMETEXT.EnergyLightUnlocked";
    public const string GAMETEXT_MEGA_STOMP_UNLOCKED = "GAMETEXT.MegaStompUnlocked";
    public const string GAMETEXT_TIME_FREEZE_UNLOCKED = "GAMETEXT.TimeFreezeUnlocked";
    public const string GAMETEXT_MAP_FRAGMENT_UNLOCKED = "GAMETEXT.MapFragmentUnlocked";
    public const string GAMETEXT_EVERLIGHT_CRYSTALS_UNLOCKED = "GAMETEXT.EverlightCrystalsUnlocked";
    public const string GAMETEXT_MONOLITH_SHARDS_UNLOCKED = "GAMETEXT.MonolithShardsUnlocked";
    public const string GAMETEXT_COLLECTIBLE_UNLOCKED = "GAMETEXT.CollectibleUnlocked";
    public const string GAMETEXT_JOURNAL_UNLOCKED = "GAMETEXT.JournalUnlocked";
    public const string GAMETEXT_STORY_UNLOCKED = "GAMETEXT.StoryUnlocked";
    public const string GAMETEXT_BESTIARY_UNLOCKED = "GAMETEXT.BestiaryUnlocked";
    /// <summary>
    /// AbilityGained is a single generic key. It stands apart from the seven ability-name keys that
    /// follow, which name EverSight, EverlightBomb, DoubleJump, Dash, Glow, MegaStomp and
    /// TimeFreeze in that order.
    /// </summary>
    public const string GAMETEXT_ABILITY_GAINED = "GAMETEXT.AbilityGained";
    public const string GAMETEXT_ABILITY_EVER_SIGHT = "GAMETEXT.AbilityEverSight";
    public const string GAMETEXT_ABILITY_EVERLIGHT_BOMB = "GAMETEXT.AbilityEverlightBomb";
    public const string GAMETEXT_ABILITY_DOUBLE_JUMP = "GAMETEXT.AbilityDoubleJump";
    public const string GAMETEXT_ABILITY_DASH = "GAMETEXT.AbilityDash";
    public const string GAMETEXT_ABILITY_GLOW = "GAMETEXT.AbilityGlow";
    public const string GAMETEXT_ABILITY_MEGA_STOMP = "GAMETEXT.AbilityMegaStomp";
    public const string GAMETEXT_ABILITY_TIME_FREEZE = "GAMETEXT.AbilityTimeFreeze";
    /// <summary>
    /// Seven description keys follow in the same order as the ability-name keys above. Each inserts
    /// Description after Ability, so the name key "GAMETEXT.AbilityDash" has
    /// "GAMETEXT.AbilityDescriptionDash" as its description.
    /// </summary>
    public const string GAMETEXT_ABILITY_DESCRIPTION_EVER_SIGHT = "GAMETEXT.AbilityDescriptionEverSight";
    public const string GAMETEXT_ABILITY_DESCRIPTION_EVERLIGHT_BOMB = "GAMETEXT.AbilityDescriptionEverlightBomb";
    public const string GAMETEXT_ABILITY_DESCRIPTION_DOUBLE_JUMP = "GAMETEXT.AbilityDescriptionDoubleJump";
    public const string GAMETEXT_ABILITY_DESCRIPTION_DASH = "GAMETEXT.AbilityDescriptionDash";
    public const string GAMETEXT_ABILITY_DESCRIPTION_GLOW = "GAMETEXT.AbilityDescriptionGlow";
    public const string GAMETEXT_ABILITY_DESCRIPTION_MEGA_STOMP = "GAMETEXT.AbilityDescriptionMegaStomp";
    public const string GAMETEXT_ABILITY_DESCRIPTION_TIME_FREEZE = "GAMETEXT.AbilityDescriptionTimeFreeze";
    /// <summary>
    /// These are the description keys for the two item kinds whose unlock keys appear above. Here
    /// Description comes after the name, as in EverlightCrystalsDescription, whereas the ability
    /// descriptions put it before the name.
    /// </summary>
    public const string GAMETEXT_EVERLIGHT_CRYSTALS_DESCRIPTION = "GAMETEXT.EverlightCrystalsDescription";
    public const string GAMETEXT_MONOLITH_SHARDS_DESCRIPTION = "GAMETEXT.MonolithShardsDescription";
    /// <summary>
    /// An end-of-game warning uses three keys: one message for artifacts missing, one for artifacts
    /// collected, and a title key. The class only holds the alternatives; choosing which message to
    /// show is up to the caller.
    /// </summary>
    public const string GAMETEXT_GAME_END_WARNING_ARTIFACTS_MISSING = "GAMETEXT.GameEndWarningArtifactsMissing";
    public const string GAMETEXT_GAME_END_WARNING_ARTIFACTS_COLLECTED = "GAMETEXT.GameEndWarningArtifactsCollected";
    public const string GAMETEXT_END_GAME_WARNING_TITTLE = "GAMETEXT.EndGameWarningTittle";
    /// <summary>
    /// Nine tutorial keys run from here to TutorialDash. Each is Tutorial followed by a name.
    /// TimeFreezeUse is the only one that adds a verb after the name.
    /// </summary>
    public const string GAMETEXT_TUTORIAL_CLIMB_SPIDER_WEB = "GAMETEXT.TutorialClimbSpiderWeb";
    public const string GAMETEXT_TUTORIAL_CLIMB = "GAMETEXT.TutorialClimb";
    public const string GAMETEXT_TUTORIAL_AVOID_BAT = "GAMETEXT.TutorialAvoidBat";
    public const string GAMETEXT_TUTORIAL_ROLL = "GAMETEXT.TutorialRoll";
    public const string GAMETEXT_TUTORIAL_LIGHT = "GAMETEXT.TutorialLight";
    public const string GAMETEXT_TUTORIAL_EVERLIGHT_BOMB = "GAMETEXT.TutorialEverlightBomb";
    public const string GAMETEXT_TUTORIAL_TIME_FREEZE_USE = "GAMETEXT.TutorialTimeFreezeUse";
    public const string GAMETEXT_TUTORIAL_MEGASTOMP = "GAMETEXT.TutorialMegastomp";
    public const string GAMETEXT_TUTORIAL_DASH = "GAMETEXT.TutorialDash";
    public const string GAMETEXT_JUMP_OF_FATE = "GAMETEXT.JumpOfFate";
    /// <summary>
    /// The three Pointer keys share the GAMETEXT.Pointer prefix, and the last part of each segment
    /// names a place. They follow JumpOfFate, which has no Pointer prefix.
    /// </summary>
    public const string GAMETEXT_POINTER_YUIS_HOUSE = "GAMETEXT.PointerYuisHouse";
    public const string GAMETEXT_POINTER_LEAP_OF_FATE = "GAMETEXT.PointerLeapOfFate";
    public const string GAMETEXT_POINTER_DANGER_CLIFF = "GAMETEXT.PointerDangerCliff";
    #endregion


    #region Journal Strings
    /// <summary>
    /// The four journal category keys end in an all-capital segment (YUISNOTES, CREATION, NEVERWAR,
    /// TIMEKEEPERS). Most other blocks use mixed case for their final segment.
    /// </summary>
    public const string JOURNAL_CATEGORY_YUISNOTES = "JOURNAL.CATEGORY.YUISNOTES";
    public const string JOURNAL_CATEGORY_CREATION = "JOURNAL.CATEGORY.CREATION";
    public const string JOURNAL_CATEGORY_NEVERWAR = "JOURNAL.CATEGORY.NEVERWAR";
    public const string JOURNAL_CATEGORY_TIMEKEEPERS = "JOURNAL.CATEGORY.TIMEKEEPERS";
    /// <summary>
    /// Creation journal keys give the number its own final segment. Entry 12 is
    /// "JOURNAL.CREATION.ENTRY.12", and its text key is "JOURNAL.CREATION.CONTENT.12". Sixteen
    /// ENTRY keys are followed by sixteen CONTENT keys with the same numbers, so entry 17 would
    /// need one new field in each run.
    /// </summary>
    public const string JOURNAL_CREATION_ENTRY1 = "JOURNAL.CREATION.ENTRY.1";
    public const string JOURNAL_CREATION_ENTRY2 = "JOURNAL.CREATION.ENTRY.2";
    public const string JOURNAL_CREATION_ENTRY3 = "JOURNAL.CREATION.ENTRY.3";
    public const string JOURNAL_CREATION_ENTRY4 = "JOURNAL.CREATION.ENTRY.4";
    public const string JOURNAL_CREATION_ENTRY5 = "JOURNAL.CREATION.ENTRY.5";
    public const string JOURNAL_CREATION_ENTRY6 = "JOURNAL.CREATION.ENTRY.6";
    public const string JOURNAL_CREATION_ENTRY7 = "JOURNAL.CREATION.ENTRY.7";
    public const string JOURNAL_CREATION_ENTRY8 = "JOURNAL.CREATION.ENTRY.8";
    public const string JOURNAL_CREATION_ENTRY9 = "JOURNAL.CREATION.ENTRY.9";
    public const string JOURNAL_CREATION_ENTRY10 = "JOURNAL.CREATION.ENTRY.10";
    public const string JOURNAL_CREATION_ENTRY11 = "JOURNAL.CREATION.ENTRY.11";
    public const string JOURNAL_CREATION_ENTRY12 = "JOURNAL.CREATION.ENTRY.12";
    public const string JOURNAL_CREATION_ENTRY13 = "JOURNAL.CREATION.ENTRY.13";
    public const string JOURNAL_CREATION_ENTRY14 = "JOURNAL.CREATION.ENTRY.14";
    public const string JOURNAL_CREATION_ENTRY15 = "JOURNAL.CREATION.ENTRY.15";
    public const string JOURNAL_CREATION_ENTRY16 = "JOURNAL.CREATION.ENTRY.16";
    /// <summary>
    /// This is the first of the sixteen CONTENT keys. Numbering starts again at 1 so that each
    /// CONTENT key lines up with the ENTRY key of the same number above.
    /// </summary>
    public const string JOURNAL_CREATION_CONTENT1 = "JOURNAL.CREATION.CONTENT.1";
    public const string JOURNAL_CREATION_CONTENT2 = "JOURNAL.CREATION.CONTENT.2";
    public const string JOURNAL_CREATION_CONTENT3 = "JOURNAL.CREATION.CONTENT.3";
    public const string JOURNAL_CREATION_CONTENT4 = "JOURNAL.CREATION.CONTENT.4";
    public const string JOURNAL_CREATION_CONTENT5 = "JOURNAL.CREATION.CONTENT.5";
    public const string JOURNAL_CREATION_CONTENT6 = "JOURNAL.CREATION.CONTENT.6";
    public const string JOURNAL_CREATION_CONTENT7 = "JOURNAL.CREATION.CONTENT.7";
    public const string JOURNAL_CREATION_CONTENT8 = "JOURNAL.CREATION.CONTENT.8";
    public const string JOURNAL_CREATION_CONTENT9 = "JOURNAL.CREATION.CONTENT.9";
    public const string JOURNAL_CREATION_CONTENT10 = "JOURNAL.CREATION.CONTENT.10";
    public const string JOURNAL_CREATION_CONTENT11 = "JOURNAL.CREATION.CONTENT.11";
    public const string JOURNAL_CREATION_CONTENT12 = "JOURNAL.CREATION.CONTENT.12";
    public const string JOURNAL_CREATION_CONTENT13 = "JOURNAL.CREATION.CONTENT.13";
    public const string JOURNAL_CREATION_CONTENT14 = "JOURNAL.CREATION.CONTENT.14";
    public const string JOURNAL_CREATION_CONTENT15 = "JOURNAL.CREATION.CONTENT.15";
    public const string JOURNAL_CREATION_CONTENT16 = "JOURNAL.CREATION.CONTENT.16";
    #endregion

    #region Locations Strings
    /// <summary>
    /// Location keys are grouped by an island segment: FOREST, DESERT, ICE and CLOCKWORK, with 27,
    /// 27, 18 and 7 keys. The forest keys fall into three runs of nine: plain names from here, a
    /// second run from DesolateVillage to DyingTemple, and a third run in which every name begins
    /// with Formerly.
    /// </summary>
    public const string LOCATION_FOREST_PROSPEROUS_VILLAGE = "LOCATION.FOREST.ProsperousVillage";
    public const string LOCATION_FOREST_ANCIENT_RUINS = "LOCATION.FOREST.AncientRuins";
    public const string LOCATION_FOREST_SACRED_GROUNDS = "LOCATION.FOREST.SacredGrounds";
    public const string LOCATION_FOREST_MARSHLANDS = "LOCATION.FOREST.Marshlands";
    public const string LOCATION_FOREST_TEMPLE_OF_REBIRTH = "LOCATION.FOREST.TempleOfRebirth";
    public const string LOCATION_FOREST_HANGING_GARDENS = "LOCATION.FOREST.HangingGardens";
    public const string LOCATION_FOREST_WATERFALL_BASIN = "LOCATION.FOREST.WaterfallBasin";
    public const string LOCATION_FOREST_WATERFALL_SPRING = "LOCATION.FOREST.WaterfallSpring";
    public const string LOCATION_FOREST_TEMPLE_OF_LIFE = "LOCATION.FOREST.TempleOfLife";
    public const string LOCATION_FOREST_DESOLATE_VILLAGE = "LOCATION.FOREST.DesolateVillage";
    public const string LOCATION_FOREST_TERRIFYING_RUINS = "LOCATION.FOREST.TerrifyingRuins";
    public const string LOCATION_FOREST_DESECRATED_GROUNDS = "LOCATION.FOREST.DesecratedGrounds";
    public const string LOCATION_FOREST_DEAD_MARSH = "LOCATION.FOREST.DeadMarsh";
    public const string LOCATION_FOREST_SUFFERING_TEMPLE = "LOCATION.FOREST.SufferingTemple";
    public const string LOCATION_FOREST_FLOODED_GARDENS = "LOCATION.FOREST.FloodedGardens";
    public const string LOCATION_FOREST_MURKY_BASIN = "LOCATION.FOREST.MurkyBasin";
    public const string LOCATION_FOREST_FADING_SPRING = "LOCATION.FOREST.FadingSpring";
    public const string LOCATION_FOREST_DYING_TEMPLE = "LOCATION.FOREST.DyingTemple";
    /// <summary>
    /// In the third forest run every name starts with Formerly. Seven of the nine add that prefix
    /// to a name from the first run, as FormerlyMarshlands does with Marshlands.
    /// </summary>
    public const string LOCATION_FOREST_FORMERLY_PROSPEROUS_VILLAGE = "LOCATION.FOREST.FormerlyProsperousVillage";
    public const string LOCATION_FOREST_FORMERLY_ANCIENT_RUINS = "LOCATION.FOREST.FormerlyAncientRuins";
    public const string LOCATION_FOREST_FORMERLY_SACRED_GROUNDS = "LOCATION.FOREST.FormerlySacredGrounds";
    public const string LOCATION_FOREST_FORMERLY_MARSHLANDS = "LOCATION.FOREST.FormerlyMarshlands";
    public const string LOCATION_FOREST_FORMERLY_TEMPLE_OF_REBIRTH = "LOCATION.FOREST.FormerlyTempleOfRebirth";
    public const string LOCATION_FOREST_FORMERLY_HANGING_GARDENS = "LOCATION.FOREST.FormerlyHangingGardens";
    public const string LOCATION_FOREST_FORMERLY_LIFEWATER_BASIN = "LOCATION.FOREST.FormerlyLifewaterBasin";
    public const string LOCATION_FOREST_FORMERLY_LIFEWATER_SPRING = "LOCATION.FOREST.FormerlyLifewaterSpring";
    public const string LOCATION_FOREST_FORMERLY_TEMPLE_OF_LIFE = "LOCATION.FOREST.FormerlyTempleOfLife";
    /// <summary>
    /// Desert location keys follow the forest layout: three runs of nine. Plain names start here, a
    /// second run goes from CollapsedIslands to ForgottenJail, and the third run holds the Formerly
    /// names.
    /// </summary>
    public const string LOCATION_DESERT_FLOATING_ISLANDS = "LOCATION.DESERT.FloatingIslands";
    public const string LOCATION_DESERT_NOMADIC_VILLAGE = "LOCATION.DESERT.NomadicVillage";
    public const string LOCATION_DESERT_LUSH_OASIS = "LOCATION.DESERT.LushOasis";
    public const string LOCATION_DESERT_BLUSTERY_MOUNTAINS = "LOCATION.DESERT.BlusteryMountains";
    public const string LOCATION_DESERT_TEMPLE_OF_RHYTHM = "LOCATION.DESERT.TempleOfRhythm";
    public const string LOCATION_DESERT_THE_PLATEAU = "LOCATION.DESERT.ThePlateau";
    public const string LOCATION_DESERT_DRY_DUNES = "LOCATION.DESERT.DryDunes";
    public const string LOCATION_DESERT_TEMPLE_OF_FREEDOM = "LOCATION.DESERT.TempleOfFreedom";
    public const string LOCATION_DESERT_ANCIENT_ARCHIVES = "LOCATION.DESERT.AncientArchives";
    public const string LOCATION_DESERT_COLLAPSED_ISLANDS = "LOCATION.DESERT.CollapsedIslands";
    public const string LOCATION_DESERT_LOST_VILLAGE = "LOCATION.DESERT.LostVillage";
    public const string LOCATION_DESERT_WANING_OASIS = "LOCATION.DESERT.WaningOasis";
    public const string LOCATION_DESERT_DARK_MOUNTAINS = "LOCATION.DESERT.DarkMountains";
    public const string LOCATION_DESERT_SILENT_TEMPLE = "LOCATION.DESERT.SilentTemple";
    public const string LOCATION_DESERT_DARK_PLATEAU = "LOCATION.DESERT.DarkPlateau";
    public const string LOCATION_DESERT_DARK_DUNES = "LOCATION.DESERT.DarkDunes";
    public const string LOCATION_DESERT_SHACKLED_TEMPLE = "LOCATION.DESERT.ShackledTemple";
    public const string LOCATION_DESERT_FORGOTTEN_JAIL = "LOCATION.DESERT.ForgottenJail";
    public const string LOCATION_DESERT_FORMERLY_FLOATING_ISLANDS = "LOCATION.DESERT.FormerlyFloatingIslands";
    public const string LOCATION_DESERT_FORMERLY_NOMADIC_VILLAGE = "LOCATION.DESERT.FormerlyNomadicVillage";
    public const string LOCATION_DESERT_FORMERLY_LUSH_OASIS = "LOCATION.DESERT.FormerlyLushOasis";
    public const string LOCATION_DESERT_FORMERLY_BLUSTERY_MOUNTAINS = "LOCATION.DESERT.FormerlyBlusteryMountains";
    public const string LOCATION_DESERT_FORMERLY_TEMPLE_OF_RHYTHM = "LOCATION.DESERT.FormerlyTempleOfRhythm";
    /// <summary>
    /// FormerlyPlateau drops the leading The of ThePlateau. The other eight desert Formerly names
    /// are the plain name with Formerly in front.
    /// </summary>
    public const string LOCATION_DESERT_FORMERLY_PLATEAU = "LOCATION.DESERT.FormerlyPlateau";
    public const string LOCATION_DESERT_FORMERLY_DRY_DUNES = "LOCATION.DESERT.FormerlyDryDunes";
    public const string LOCATION_DESERT_FORMERLY_TEMPLE_OF_FREEDOM = "LOCATION.DESERT.FormerlyTempleOfFreedom";
    public const string LOCATION_DESERT_FORMERLY_ANCIENT_ARCHIVES = "LOCATION.DESERT.FormerlyAncientArchives";
    /// <summary>
    /// Ice location keys come in three runs of six: plain names from FortifiedVillage to
    /// TempleOfReflection, a second run beginning with BesiegedVillage, and a Formerly run
    /// beginning with FormerlyFishingVillage.
    /// </summary>
    public const string LOCATION_ICE_FORTIFIED_VILLAGE = "LOCATION.ICE.FortifiedVillage";
    public const string LOCATION_ICE_GLACIAL_WALL = "LOCATION.ICE.GlacialWall";
    public const string LOCATION_ICE_ICY_CAVES = "LOCATION.ICE.IcyCaves";
    public const string LOCATION_ICE_FROZEN_LAKES = "LOCATION.ICE.FrozenLakes";
    public const string LOCATION_ICE_TEMPLE_OF_MEDITATION = "LOCATION.ICE.TempleOfMeditation";
    public const string LOCATION_ICE_TEMPLE_OF_REFLECTION = "LOCATION.ICE.TempleOfReflection";
    public const string LOCATION_ICE_BESIEGED_VILLAGE = "LOCATION.ICE.BesiegedVillage";
    public const string LOCATION_ICE_GRIM_FOOTHILLS = "LOCATION.ICE.GrimFoothills";
    public const string LOCATION_ICE_BROKEN_STONES = "LOCATION.ICE.BrokenStones";
    public const string LOCATION_ICE_TAINTED_RIVER = "LOCATION.ICE.TaintedRiver";
    public const string LOCATION_ICE_HOWLING_CAVERNS = "LOCATION.ICE.HowlingCaverns";
    public const string LOCATION_ICE_VIIOLENT_TEMPLE = "LOCATION.ICE.ViiolentTemple";
    public const string LOCATION_ICE_FORMERLY_FISHING_VILLAGE = "LOCATION.ICE.FormerlyFishingVillage";
    public const string LOCATION_ICE_FORMERLY_SNOWY_FOOTHILLS = "LOCATION.ICE.FormerlySnowyFoothills";
    public const string LOCATION_ICE_FORMERLY_GUARDIAN_STONES = "LOCATION.ICE.FormerlyGuardianStones";
    public const string LOCATION_ICE_FORMERLY_CRYSTALINE_RIVER = "LOCATION.ICE.FormerlyCrystalineRiver";
    public const string LOCATION_ICE_FORMERLY_ICY_CAVERNS = "LOCATION.ICE.FormerlyIcyCaverns";
    public const string LOCATION_ICE_FORMERLY_TEMPLE_OF_MEDITATION = "LOCATION.ICE.FormerlyTempleOfMeditation";
    /// <summary>
    /// There are seven clockwork keys: three plain names, three Formerly names, and Trial on its
    /// own at the end. TheConduitOfEverlight appears in the Formerly run as
    /// FormerlyConduitOfEverlight, without The.
    /// </summary>
    public const string LOCATION_CLOCKWORK_THE_HUB = "LOCATION.CLOCKWORK.TheHub";
    public const string LOCATION_CLOCKWORK_HALLS_OF_TIME = "LOCATION.CLOCKWORK.HallsOfTime";
    public const string LOCATION_CLOCKWORK_THE_CONDUIT_OF_EVERLIGHT = "LOCATION.CLOCKWORK.TheConduitOfEverlight";
    public const string LOCATION_CLOCKWORK_FORMERLY_CHAMBERS_OF_CONNECTION = "LOCATION.CLOCKWORK.FormerlyChambersOfConnection";
    public const string LOCATION_CLOCKWORK_FORMERLY_CONDUIT_OF_EVERLIGHT = "LOCATION.CLOCKWORK.FormerlyConduitOfEverlight";
    public const string LOCATION_CLOCKWORK_FORMERLY_HALLS_OF_TIME = "LOCATION.CLOCKWORK.FormerlyHallsOfTime";
    public const string LOCATION_CLOCKWORK_TRIAL = "LOCATION.CLOCKWORK.Trial";
    #endregion

    #region Maps
    /// <summary>
    /// Map keys use their own case style. After MAP the segments are mixed case, and the text
    /// marker comes last as Content instead of second as CONTENT, as in the bestiary. The first
    /// four keys name the islands, and the rest are per-location texts keyed by island and number.
    /// </summary>
    public const string MAP_FOREST_ISLAND = "MAP.ForestIsland";
    public const string MAP_DESERT_ISLAND = "MAP.DesertIsland";
    public const string MAP_ICE_ISLAND = "MAP.IceIsland";
    public const string MAP_CLOCKWORK_ISLAND = "MAP.ClockworkIsland";
    /// <summary>
    /// Per-location map texts are numbered from 1 within each island: nine for the forest, nine for
    /// the desert, six for ice and three for clockwork. These are the same counts as the plain-name
    /// location runs above. Forest location 4, for example, is
    /// "MAP.ForestIsland.Location4.Content".
    /// </summary>
    public const string MAP_FOREST_ISLAND_LOCATION1_CONTENT = "MAP.ForestIsland.Location1.Content";
    public const string MAP_FOREST_ISLAND_LOCATION2_CONTENT = "MAP.ForestIsland.Location2.Content";
    public const string MAP_FOREST_ISLAND_LOCATION3_CONTENT = "MAP.ForestIsland.Location3.Content";
    public const string MAP_FOREST_ISLAND_LOCATION4_CONTENT = "MAP.ForestIsland.Location4.Content";
    public const string MAP_FOREST_ISLAND_LOCATION5_CONTENT = "MAP.ForestIsland.Location5.Content";
    public const string MAP_FOREST_ISLAND_LOCATION6_CONTENT = "MAP.ForestIsland.Location6.Content";
    public const string MAP_FOREST_ISLAND_LOCATION7_CONTENT = "MAP.ForestIsland.Location7.Content";
    public const string MAP_FOREST_ISLAND_LOCATION8_CONTENT = "MAP.ForestIsland.Location8.Content";
    public const string MAP_FOREST_ISLAND_LOCATION9_CONTENT = "MAP.ForestIsland.Location9.Content";
    public const string MAP_DESERT_ISLAND_LOCATION1_CONTENT = "MAP.DesertIsland.Location1.Content";
    public const string MAP_DESERT_ISLAND_LOCATION2_CONTENT = "MAP.DesertIsland.Location2.Content";
    public const string MAP_DESERT_ISLAND_LOCATION3_CONTENT = "MAP.DesertIsland.Location3.Content";
    public const string MAP_DESERT_ISLAND_LOCATION4_CONTENT = "MAP.DesertIsland.Location4.Content";
    public const string MAP_DESERT_ISLAND_LOCATION5_CONTENT = "MAP.DesertIsland.Location5.Content";
    public const string MAP_DESERT_ISLAND_LOCATION6_CONTENT = "MAP.DesertIsland.Location6.Content";
    public const string MAP_DESERT_ISLAND_LOCATION7_CONTENT = "MAP.DesertIsland.Location7.Content";
    public const string MAP_DESERT_ISLAND_LOCATION8_CONTENT = "MAP.DesertIsland.Location8.Content";
    public const string MAP_DESERT_ISLAND_LOCATION9_CONTENT = "MAP.DesertIsland.Location9.Content";
    public const string MAP_ICE_ISLAND_LOCATION1_CONTENT = "MAP.IceIsland.Location1.Content";
    public const string MAP_ICE_ISLAND_LOCATION2_CONTENT = "MAP.IceIsland.Location2.Content";
    public const string MAP_ICE_ISLAND_LOCATION3_CONTENT = "MAP.IceIsland.Location3.Content";
    public const string MAP_ICE_ISLAND_LOCATION4_CONTENT = "MAP.IceIsland.Location4.Content";
    public const string MAP_ICE_ISLAND_LOCATION5_CONTENT = "MAP.IceIsland.Location5.Content";
    public const string MAP_ICE_ISLAND_LOCATION6_CONTENT = "MAP.IceIsland.Location6.Content";
    public const string MAP_CLOCKWORK_ISLAND_LOCATION1_CONTENT = "MAP.ClockworkIsland.Location1.Content";
    public const string MAP_CLOCKWORK_ISLAND_LOCATION2_CONTENT = "MAP.ClockworkIsland.Location2.Content";
    public const string MAP_CLOCKWORK_ISLAND_LOCATION3_CONTENT = "MAP.ClockworkIsland.Location3.Content";
    #endregion

    #region Menus Strings
    /// <summary>
    /// Most menu keys put the screen in the second segment (MainMenu, OptionsMenu, PauseMenu and so
    /// on) and the item third. This first key and a few near the end of the region, such as
    /// Loading, Reload and Respawn, have only two segments.
    /// </summary>
    public const string MENUS_PRESS_BUTTON_TO_START = "MENUS.PressButtonToStart";
    /// <summary>
    /// This is the only key under the MenusCommon segment. Every other menu key is filed under a
    /// particular screen or window.
    /// </summary>
    public const string MENUS_MENUS_COMMON_BACK = "MENUS.MenusCommon.Back";
    public const string MENUS_MAIN_MENU_PLAY = "MENUS.MainMenu.Play";
    public const string MENUS_MAIN_MENU_OPTIONS = "MENUS.MainMenu.Options";
    public const string MENUS_MAIN_MENU_ACHIEVEMENTS = "MENUS.MainMenu.Achievements";
    public const string MENUS_MAIN_MENU_QUIT = "MENUS.MainMenu.Quit";
    public const string MENUS_MAIN_MENU_CREDITS = "MENUS.MainMenu.Credits";
    /// <summary>
    /// The options menu has eight keys: two volume settings, language, vsync, controls, graphics,
    /// full screen and festivity decorations.
    /// </summary>
    public const string MENUS_OPTIONS_MENU_MUSIC_VOLUME = "MENUS.OptionsMenu.MusicVolume";
    public const string MENUS_OPTIONS_MENU_SOUNDS_VOLUME = "MENUS.OptionsMenu.SoundsVolume";
    public const string MENUS_OPTIONS_MENU_LANGUAGE = "MENUS.OptionsMenu.Language";
    public const string MENUS_OPTIONS_MENU_VSYNC = "MENUS.OptionsMenu.VSync";
    public const string MENUS_OPTIONS_MENU_CONTROLS = "MENUS.OptionsMenu.Controls";
    public const string MENUS_OPTIONS_MENU_GRAPHICS = "MENUS.OptionsMenu.Graphics";
    public const string MENUS_OPTIONS_MENU_FULL_SCREEN = "MENUS.OptionsMenu.FullScreen";
    public const string MENUS_OPTIONS_MENU_FESTIVITY_DECORATIONS = "MENUS.OptionsMenu.FestivityDecorations";
    public const string MENUS_PROFILES_MENU_PROFILE = "MENUS.ProfilesMenu.Profile";
    public const string MENUS_PROFILES_MENU_EMPTY_SLOT = "MENUS.ProfilesMenu.EmptySlot";
    public const string MENUS_START_GAME_MENU_CONTINUE = "MENUS.StartGameMenu.Continue";
    public const string MENUS_START_GAME_MENU_NEW_GAME = "MENUS.StartGameMenu.NewGame";
    /// <summary>
    /// Eight keys sit under InGameMenu here, from Map to TimeKeeperArtifacts. A ninth with the same
    /// segment, ToggleMap, sits apart among the control keys further down.
    /// </summary>
    public const string MENUS_IN_GAME_MENU_MAP = "MENUS.InGameMenu.Map";
    public const string MENUS_IN_GAME_MENU_ENCYCLOPEDIA = "MENUS.InGameMenu.Encyclopedia";
    public const string MENUS_IN_GAME_MENU_JOURNAL = "MENUS.InGameMenu.Journal";
    public const string MENUS_IN_GAME_MENU_BEASTIARY = "MENUS.InGameMenu.Beastiary";
    public const string MENUS_IN_GAME_MENU_COLLECTIBLES = "MENUS.InGameMenu.Collectibles";
    public const string MENUS_IN_GAME_MENU_STATUS = "MENUS.InGameMenu.Status";
    public const string MENUS_IN_GAME_MENU_HEART_PIECES = "MENUS.InGameMenu.HeartPieces";
    public const string MENUS_IN_GAME_MENU_TIME_KEEPER_ARTIFACTS = "MENUS.InGameMenu.TimeKeeperArtifacts";
    public const string MENUS_GAINED_ABILITY_WINDOW_MORE_INFO = "MENUS.GainedAbilityWindow.MoreInfo";
    /// <summary>
    /// There are four pause menu keys here. A fifth, ReloadCheckpoint, appears later in the region,
    /// yet it still carries the PauseMenu segment.
    /// </summary>
    public const string MENUS_PAUSE_MENU_RESUME = "MENUS.PauseMenu.Resume";
    public const string MENUS_PAUSE_MENU_MAIN_MENU = "MENUS.PauseMenu.MainMenu";
    public const string MENUS_PAUSE_MENU_OPTIONS = "MENUS.PauseMenu.Options";
    public const string MENUS_PAUSE_MENU_DEVELOPER_MENU = "MENUS.PauseMenu.DeveloperMenu";
    /// <summary>
    /// The two game-over keys use different second segments: GameOverMenu for Restart and GameOver
    /// for ExitToMainMenu. Each has to be referenced through its own field rather than by assuming
    /// a shared prefix.
    /// </summary>
    public const string MENUS_GAME_OVER_MENU_RESTART = "MENUS.GameOverMenu.Restart";
    public const string MENUS_GAME_OVER_EXIT_TO_MAIN_MENU = "MENUS.GameOver.ExitToMainMenu";
    /// <summary>
    /// Three modal-window messages (exit game, overwrite save, back to main menu) are followed by
    /// two button keys, Accept and Cancel. The button keys name no particular message, and no field
    /// here links a message to its buttons.
    /// </summary>
    public const string MENUS_MODAL_WINDOW_CONFIRM_EXIT_GAME = "MENUS.ModalWindow.ConfirmExitGame";
    public const string MENUS_MODAL_WINDOW_OVERWRITE_SAVE_GAME = "MENUS.ModalWindow.OverwriteSaveGame";
    public const string MENUS_MODAL_WINDOW_CONFIRM_BACK_TO_MAIN_MENU = "MENUS.ModalWindow.ConfirmBackToMainMenu";
    public const string MENUS_MODAL_WINDOW_ACCEPT = "MENUS.ModalWindow.Accept";
    public const string MENUS_MODAL_WINDOW_CANCEL = "MENUS.ModalWindow.Cancel";
    /// <summary>
    /// The controller-disconnected window has a title and a message, each with a general key and a
    /// PS4 key. All four keys sit side by side here; this class contains no platform check and does
    /// not choose between them.
    /// </summary>
    public const string MENUS_CONTROLLER_DISCONNECTED_WINDOW_TITLE = "MENUS.ControllerDisconnectedWindow.Title";
    public const string MENUS_CONTROLLER_DISCONNECTED_WINDOW_TITLE_PS4 = "MENUS.ControllerDisconnectedWindow.TitlePS4";
    public const string MENUS_CONTROLLER_DISCONNECTED_WINDOW_MESSAGE = "MENUS.ControllerDisconnectedWindow.Message";
    public const string MENUS_CONTROLLER_DISCONNECTED_WINDOW_MESSAGE_PS4 = "MENUS.ControllerDisconnectedWindow.MessagePS4";
    /// <summary>
    /// This is the only key with an Xbox segment. Like the PS4 keys above, it is a plain constant,
    /// and nothing here checks the platform.
    /// </summary>
    public const string MENUS_XBOX_SWITCH_PROFILES = "MENUS.Xbox.SwitchProfiles";
    /// <summary>
    /// Nine language-name keys, from English to French, share one second segment. Each gives the
    /// language name as the final segment.
    /// </summary>
    public const string MENUS_LANGAUGE_MENU_ENGLISH = "MENUS.LangaugeMenu.English";
    public const string MENUS_LANGAUGE_MENU_SLOVAK = "MENUS.LangaugeMenu.Slovak";
    public const string MENUS_LANGAUGE_MENU_SPANISH = "MENUS.LangaugeMenu.Spanish";
    public const string MENUS_LANGAUGE_MENU_RUSSIAN = "MENUS.LangaugeMenu.Russian";
    public const string MENUS_LANGAUGE_MENU_GERMAN = "MENUS.LangaugeMenu.German";
    public const string MENUS_LANGAUGE_MENU_CHINESE_SIMPLIFIED = "MENUS.LangaugeMenu.ChineseSimplified";
    public const string MENUS_LANGAUGE_MENU_CHINESE_TRADITIONAL = "MENUS.LangaugeMenu.ChineseTraditional";
    public const string MENUS_LANGAUGE_MENU_JAPANESE = "MENUS.LangaugeMenu.Japanese";
    public const string MENUS_LANGAUGE_MENU_FRENCH = "MENUS.LangaugeMenu.French";


    //Input
    public const string MENUS_BUTTONS_PRESS = "MENUS.Buttons.Press";
    /// <summary>
    /// The button-prompt words are Press, just above, then Hold, SelectCollapseExpand, Close and
    /// Open, all under the MENUS.Buttons prefix.
    /// </summary>
    public const string MENUS_BUTTONS_HOLD = "MENUS.Buttons.Hold";
    public const string MENUS_BUTTONS_SELECT_COLLAPSE_EXPAND = "MENUS.Buttons.SelectCollapseExpand";
    public const string MENUS_BUTTONS_CLOSE = "MENUS.Buttons.Close";
    public const string MENUS_BUTTONS_OPEN = "MENUS.Buttons.Open";
    //Controls
    public const string MENUS_CONTROLS_CONTROLS = "MENUS.Controls.Controls";
    /// <summary>
    /// Twelve action keys, from Movement to TimeFreeze, follow MENUS.Controls.Controls, which uses
    /// Controls as both the group and the name. Each of the twelve names one action.
    /// </summary>
    public const string MENUS_CONTROLS_MOVEMENT = "MENUS.Controls.Movement";
    public const string MENUS_CONTROLS_INTERACT = "MENUS.Controls.Interact";
    public const string MENUS_CONTROLS_TALK = "MENUS.Controls.Talk";
    public const string MENUS_CONTROLS_PAUSE_MENU = "MENUS.Controls.PauseMenu";
    public const string MENUS_CONTROLS_IN_GAME_MENU = "MENUS.Controls.InGameMenu";
    public const string MENUS_CONTROLS_JUMP = "MENUS.Controls.Jump";
    public const string MENUS_CONTROLS_MEGA_STOMP = "MENUS.Controls.MegaStomp";
    public const string MENUS_CONTROLS_DASH = "MENUS.Controls.Dash";
    public const string MENUS_CONTROLS_GLOW = "MENUS.Controls.Glow";
    public const string MENUS_CONTROLS_ROLL = "MENUS.Controls.Roll";
    public const string MENUS_CONTROLS_BOMB = "MENUS.Controls.Bomb";
    public const string MENUS_CONTROLS_TIME_FREEZE = "MENUS.Controls.TimeFreeze";
    /// <summary>
    /// This key is placed among the control keys, but its value uses the InGameMenu segment, like
    /// the in-game menu keys higher up, not the Controls segment around it.
    /// </summary>
    public const string MENUS_IN_GAME_MENU_TOGGLE_MAP = "MENUS.InGameMenu.ToggleMap";

    /// <summary>
    /// Loading, Reload, ReloadWarning and Respawn are two-segment keys. ReloadCheckpoint sits among
    /// them but uses the PauseMenu segment, so its value has three segments.
    /// </summary>
    public const string MENUS_LOADING = "MENUS.Loading";
    public const string MENUS_PAUSE_MENU_RELOAD_CHECKPOINT = "MENUS.PauseMenu.ReloadCheckpoint";
    public const string MENUS_RELOAD = "MENUS.Reload";
    public const string MENUS_RELOAD_WARNING = "MENUS.ReloadWarning";
    public const string MENUS_RESPAWN = "MENUS.Respawn";
    /// <summary>
    /// There are eight single-letter keys, for A, C, D, E, Q, S, X and Z, followed by SPACE and
    /// TAB. The letter keys read LetterA and so on in mixed case, while SPACE and TAB are entirely
    /// upper case.
    /// </summary>
    public const string MENUS_LETTER_A = "MENUS.LetterA";
    public const string MENUS_LETTER_C = "MENUS.LetterC";
    public const string MENUS_LETTER_D = "MENUS.LetterD";
    public const string MENUS_LETTER_E = "MENUS.LetterE";
    public const string MENUS_LETTER_Q = "MENUS.LetterQ";
    public const string MENUS_LETTER_S = "MENUS.LetterS";
    public const string MENUS_LETTER_X = "MENUS.LetterX";
    public const string MENUS_LETTER_Z = "MENUS.LetterZ";
    public const string MENUS_SPACE = "MENUS.SPACE";
    public const string MENUS_TAB = "MENUS.TAB";
    /// <summary>
    /// The XmasDecorations announcement has a title key and a content key. Like the other pairs in
    /// this class, the two are independent strings that share every segment except the last.
    /// </summary>
    public const string MENUS_ANNOUNCEMENTS_XMAS_DECORATIONS_TITLE = "MENUS.Announcements.XmasDecorationsTitle";
    public const string MENUS_ANNOUNCEMENTS_XMAS_DECORATIONS_CONTENT = "MENUS.Announcements.XmasDecorationsContent";
    #endregion




    #region Objectives Strings
    /// <summary>
    /// PROGRESS is the only objective key outside the FOREST segment, and its final segment is all
    /// capitals.
    /// </summary>
    public const string OBJECTIVES_PROGRESS = "OBJECTIVES.PROGRESS";
    /// <summary>
    /// Objective keys run from StartFestival to RepairConduit, 37 in all. Every one sits under the
    /// FOREST segment, including those that name the desert or ice island, such as GoToDesertIsland
    /// and ExploreIce. The segment alone therefore does not show which island an objective
    /// concerns.
    /// </summary>
    public const string OBJECTIVES_FOREST_START_FESTIVAL = "OBJECTIVES.FOREST.StartFestival";
    public const string OBJECTIVES_FOREST_ALARM_THE_GRANDMASTER = "OBJECTIVES.FOREST.AlarmTheGrandmaster";
    public const string OBJECTIVES_FOREST_FIND_DOG = "OBJECTIVES.FOREST.FindDog";
    public const string OBJECTIVES_FOREST_ESCAPE_CAVE1 = "OBJECTIVES.FOREST.EscapeCave1";
    /// <summary>
    /// Numbered objectives such as GoToTOR1 and GoToTOR2, MeetFace1 and MeetFace2, and
    /// GoToArchives1, 2 and 4 are separate keys. A number in one of these names is simply part of
    /// the text, not an index that any code here computes.
    /// </summary>
    public const string OBJECTIVES_FOREST_GO_TO_TOR1 = "OBJECTIVES.FOREST.GoToTOR1";
    public const string OBJECTIVES_FOREST_GO_TO_TOR2 = "OBJECTIVES.FOREST.GoToTOR2";
    public const string OBJECTIVES_FOREST_FIND_TIMEPORTAL_TOR = "OBJECTIVES.FOREST.FindTimeportalTOR";
    public const string OBJECTIVES_FOREST_TORMEET_GUARDIAN = "OBJECTIVES.FOREST.TORMeetGuardian";
    public const string OBJECTIVES_FOREST_PUMP = "OBJECTIVES.FOREST.Pump";
    public const string OBJECTIVES_FOREST_GUARDIAN_GARDENS = "OBJECTIVES.FOREST.GuardianGardens";
    /// <summary>
    /// Four objective keys end in Boss: DreadWormBoss, ShadowCorruptorBoss, ShadowTormentorBoss and
    /// CorruptedGrandmasterBoss. They are spread through the list rather than grouped together.
    /// </summary>
    public const string OBJECTIVES_FOREST_DREAD_WORM_BOSS = "OBJECTIVES.FOREST.DreadWormBoss";
    public const string OBJECTIVES_FOREST_MEET_FACE1 = "OBJECTIVES.FOREST.MeetFace1";
    public const string OBJECTIVES_FOREST_CLEANSE_WATERFALLS = "OBJECTIVES.FOREST.CleanseWaterfalls";
    public const string OBJECTIVES_FOREST_MEET_FACE2 = "OBJECTIVES.FOREST.MeetFace2";
    public const string OBJECTIVES_FOREST_GO_TO_TOL1 = "OBJECTIVES.FOREST.GoToTOL1";
    public const string OBJECTIVES_FOREST_SHADOW_CORRUPTOR_BOSS = "OBJECTIVES.FOREST.ShadowCorruptorBoss";
    public const string OBJECTIVES_FOREST_GO_TO_GUARDIAN1 = "OBJECTIVES.FOREST.GoToGuardian1";
    public const string OBJECTIVES_FOREST_GO_TO_DESERT_ISLAND = "OBJECTIVES.FOREST.GoToDesertIsland";
    public const string OBJECTIVES_FOREST_EXPLORE_DESERT = "OBJECTIVES.FOREST.ExploreDesert";
    public const string OBJECTIVES_FOREST_GO_TO_DESERT_VILLAGE1 = "OBJECTIVES.FOREST.GoToDesertVillage1";
    public const string OBJECTIVES_FOREST_GO_TO_DESERT_TIMEKEEPER = "OBJECTIVES.FOREST.GoToDesertTimekeeper";
    public const string OBJECTIVES_FOREST_FIND_DRAGON = "OBJECTIVES.FOREST.FindDragon";
    public const string OBJECTIVES_FOREST_MEET_DRAGON = "OBJECTIVES.FOREST.MeetDragon";
    public const string OBJECTIVES_FOREST_RUN = "OBJECTIVES.FOREST.Run";
    public const string OBJECTIVES_FOREST_GO_TO_ARCHIVES1 = "OBJECTIVES.FOREST.GoToArchives1";
    public const string OBJECTIVES_FOREST_HELP_GUARDIAN1 = "OBJECTIVES.FOREST.HelpGuardian1";
    public const string OBJECTIVES_FOREST_GO_TO_ARCHIVES2 = "OBJECTIVES.FOREST.GoToArchives2";
    public const string OBJECTIVES_FOREST_GO_TO_ARCHIVES4 = "OBJECTIVES.FOREST.GoToArchives4";
    public const string OBJECTIVES_FOREST_SAVE_MOM = "OBJECTIVES.FOREST.SaveMom";
    public const string OBJECTIVES_FOREST_SHADOW_TORMENTOR_BOSS = "OBJECTIVES.FOREST.ShadowTormentorBoss";
    public const string OBJECTIVES_FOREST_GO_TO_ICE_ISLAND = "OBJECTIVES.FOREST.GoToIceIsland";
    public const string OBJECTIVES_FOREST_EXPLORE_ICE = "OBJECTIVES.FOREST.ExploreIce";
    public const string OBJECTIVES_FOREST_GO_TO_TOM = "OBJECTIVES.FOREST.GoToTOM";
    public const string OBJECTIVES_FOREST_GO_TO_TOREFLECTION = "OBJECTIVES.FOREST.GoToTOReflection";
    public const string OBJECTIVES_FOREST_CLIMB_TO_TOT = "OBJECTIVES.FOREST.ClimbToTOT";
    public const string OBJECTIVES_FOREST_CORRUPTED_GRANDMASTER_BOSS = "OBJECTIVES.FOREST.CorruptedGrandmasterBoss";
    public const string OBJECTIVES_FOREST_REPAIR_CONDUIT = "OBJECTIVES.FOREST.RepairConduit";
    #endregion
}
