/*
 * Holds the game's shared settings as static fields of one class: prefab and music resource paths,
 * grid and charge limits, theme color tables, the mapping of canvas-group names to game states,
 * tutorial ids and feature flags. Apart from the const tutorial ids, every value is a public
 * static field that is not readonly, so any code can reassign it at run time. Most fields get
 * their values from initializers when the type is initialized, and SWIPE_MINIMUM_MAGNITUDE reads
 * the screen DPI at that moment. CHARGE_POSITIONS stays empty and ASPECT_RATIO stays 1 until
 * ConstructConstants runs with the scene object that holds the charge layouts. playerDeviceID
 * stays null until CheckPlayerDeviceID or SetPlayerSpecificID runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// General game constants
/// </summary>
static internal class GameConstants
{
    #region Prefab Locations
    /// <summary>
    /// Prefab location for game charge
    /// </summary>
    public static string RESOURCE_LOCATION_PREFAB_CHARGE = "Graphics/Prefabs/energy piece";

    /// <summary>
    /// Reader prefab location
    /// </summary>
    public static string READER_PREFAB_LOCATION = "Graphics/Prefabs/ReaderPrefab/ReaderPanel";

	/// <summary>
	/// Shop prefab location
	/// </summary>
	public static string SHOP_PREFAB_LOCATION = "Graphics/Prefabs/Shop/ShopComponent";

	/// <summary>
	/// Skip shop view prefab location
	/// </summary>
	public static string SHOP_SKIP_VIEW = "Graphics/Prefabs/Shop/skipView";

	/// <summary>
	/// Galaxies shop view prefab location
	/// </summary>
	public static string SHOP_GALAXIES_VIEW = "Graphics/Prefabs/Shop/galaxiesView";

	/// <summary>
	/// Colors shop view prefab location
	/// </summary>
	public static string SHOP_COLORS_VIEW = "Graphics/Prefabs/Shop/colorView";

	/// <summary>
	/// In-game shop panel prefab location
	/// </summary>
	public static string INGAME_SHOP_PANEL_PREFAB = "Graphics/Prefabs/Shop/PurchaseFTPanel";

	/// <summary>
	/// Advisor names vs prefab keys
	/// </summary>
	public static Dictionary<int, string> ADVISOR_PREFAB_NAMES = new Dictionary<int, string>
	{
		{ 0, "physicist"},
		{ 1, "anthro" },
		{ 2, "captain" }
	};

    /// <summary>
    /// The story star collection prefab
    /// </summary>
    public static string STORY_STAR_COLLECTION_PREFAB = "Graphics/Prefabs/ReaderPrefab/StarParagraph_";


    #endregion

    #region Grid Parameters
    /// <summary>
    /// Grid size size
    /// </summary>
    public static int GRID_SIZE = 5;

    /// <summary>
    /// Maximum potential at repulsor
    /// </summary>
    public static int MAX_POTENTIAL_AT_REPULSOR = 1000;


    /// <summary>
    /// Normal maximum charge capacity
    /// </summary>
    public static int NORMAL_MAXIMUM_CHARGE_CAPACITY = 10;

    /// <summary>
    /// Dead end planets which will put limitation on starting charges and charge transfers
    /// </summary>
    public static List<int> DEADEND_PLANETS = new List<int>() { 9, 12, 13, 14, 15, 108, 114, 115, 118, 119 };

    /// <summary>
    /// Game aspect ratio
    /// </summary>
    public static float ASPECT_RATIO = 1;
    #endregion

    #region ConnectorThemes
    /// <summary>
    /// Tetra grid edge length
    /// </summary>
    public static float TETRA_DISTANCE = 1;
    
    /// <summary>
	/// Does the player own all color themes
	/// </summary>
	public static bool OWN_ALL_COLOR_THEMES = false;

    /// <summary>
    /// The connector themes assigment table
    /// </summary>
    public static Dictionary<string, ConnectorThemes> connectorThemes = new Dictionary<string, ConnectorThemes>
    {
        {"default",     ConnectorThemes.DEFAULT},
        {"for_all_eyes",ConnectorThemes.FOR_ALL_EYES},
        {"IOT_color_pack",ConnectorThemes.ICE_OF_TITAN},
        {"Exojungle_color_pack",ConnectorThemes.EXOJUNGLE},
        {"SpaceCandy_color_pack",ConnectorThemes.SPACE_CANDY},
        {"SIV_color_pack",ConnectorThemes.SUMMER_IN_VENUS},
        {"VR_color_pack",ConnectorThemes.VR_THEME}

    };

    /// <summary>
    /// Colors for connector elements
    /// </summary>
    public static Dictionary<ConnectorThemes, List<Color>> connectorColors = new Dictionary<ConnectorThemes, List<Color>>()
    {
        {
            ConnectorThemes.DEFAULT,
            new List<Color>()
            {
                new Color32(87,163,188,255),
                new Color32(189,71,71,255),
                new Color32(178,219,135,255),
                new Color32(139,62,148,255)
            }
        },
        {
            ConnectorThemes.FOR_ALL_EYES,
            new List<Color>()
            {
                new Color32(242,101,35,255),
                new Color32(0,120,184,255),
                new Color32(243,231,55,255),
                new Color32(255,255,255,255)
            }
        },
        {
            ConnectorThemes.ICE_OF_TITAN,
            new List<Color>()
            {
                new Color32(223,193,96,255),
                new Color32(64,63,111,255),
                new Color32(97,145,135,255),
                new Color32(146,167,209,255)
            }
        },
        {
            ConnectorThemes.EXOJUNGLE,
            new List<Color>()
            {
                new Color32(56,8,25,255),
                new Color32(114,36,61,255),
                new Color32(169,218,136,255),
                new Color32(253,255,201,255)
            }
        },
        {
            ConnectorThemes.SPACE_CANDY,
            new List<Color>()
            {
                new Color32(249,76,0,255),
                new Color32(58,213,0,255),
                new Color32(113,223,248,255),
                new Color32(251,186,220,255)
            }
        },
        {ConnectorThemes.SUMMER_IN_VENUS,
            new List<Color>()
            {
                new Color32(50,185,45,255),
                new Color32(255,110,176,255),
                new Color32(255,203,0,255),
                new Color32(147,34,141,255)
            }
        },
        {
            ConnectorThemes.VR_THEME,
            new List<Color>()
            {
                new Color32(0,205,175,255),
                new Color32(58,212,0,255),
                new Color32(16,46,220,255),
                new Color32(165,128,255,255)
            }
        }
    };

    /// <summary>
    /// Background color for current connector themes
    /// </summary>
    public static Dictionary<ConnectorThemes, Color32> connectorThemeBackground = new Dictionary<ConnectorThemes, Color32>
    {
        {ConnectorThemes.DEFAULT,       new Color32(155,155,155,255)},
        {ConnectorThemes.FOR_ALL_EYES,  new Color32(155,155,155,255)},
        {ConnectorThemes.ICE_OF_TITAN,  new Color32(223,193,96,255)},
        {ConnectorThemes.EXOJUNGLE,     new Color32(0,67,53,255)},
        {ConnectorThemes.SPACE_CANDY,   new Color32(160,121,246,255)},
        {ConnectorThemes.SUMMER_IN_VENUS,new Color32(147,34,141,255)},
        {ConnectorThemes.VR_THEME,      new Color32(16,46,220,255)}
    };
    #endregion

    #region Planet Editors
    /// <summary>
    /// Cursor size
    /// </summary>
    public static float EDITOR_CURSOR_SIZE = 0.51f;

    /// <summary>
    /// Cursor Z
    /// </summary>
    public static float EDITOR_CURSOR_Z = 0.01f;

    /// <summary>
    /// Square tool size
    /// </summary>
    public static float EDITOR_SQUARETOOL_SIZE = 0.53f;

    /// <summary>
    /// Square tool Z
    /// </summary>
    public static float EDITOR_SQUARETOOL_Z = 0.015f;

    /// <summary>
    /// Toggle size
    /// </summary>
    public static float EDITOR_TOGGLE_SIZE = 0.55f;

    /// <summary>
    /// Toggle Z
    /// </summary>
    public static float EDITOR_TOGGLE_Z = 0.02f;
    #endregion

    #region Memory
    /// <summary>
    /// Number of memory slots, 16.
    /// </summary>
    public static int MEMORY_SLOT_COUNT = 16;

    /// <summary>
    /// Bare prefab name with no folder path, unlike the entries in the Prefab Locations region.
    /// </summary>
    public static string MEMORY_SLOT_PREFAB_NAME = "MemoryOpsPanel";
    #endregion

    #region Ship Constants
    /// <summary>
    /// Ship scale used in game, half size on both axes.
    /// </summary>
    public static Vector2 SHIP_SCALE_GAME = new Vector2(0.5f, 0.5f);
    /// <summary>
    /// Offset of the ship from its star, one unit left and three quarters of a unit down.
    /// </summary>
    public static Vector2 SHIP_STAR_OFFSET = new Vector2(-1f, -0.75f);
    /// <summary>
    /// Teleport timing in seconds; the reappear time of 2 is shorter than this total of 3.5.
    /// </summary>
    public static float TELEPORT_TOTAL_DURATION = 3.5f;
    public static float TELEPORT_REAPPEAR_TIME = 2f;
    #endregion

    #region XStar Collector Constants
    /// <summary>
    /// Stage conquered star collect prefab
    /// </summary>
    public static string STAGE_STARS_COLLECT_PREFAB_NAME = "collected_stars";

    /// <summary>
    /// Star collect offset
    /// </summary>
    public static Vector2 STAR_COLLECT_ROOT_OFFSET = new Vector2(2.1f, 1.5f);

    /// <summary>
    /// Star collect spacing
    /// </summary>
    public static Vector2 STAR_COLLECT_SPACING = new Vector2(0, 1.35f);

    /// <summary>
    /// Full resource path, unlike the bare collected-stars prefab name above.
    /// </summary>
    public static string PLANET_NUMBER_PREFAB_NAME = "Graphics/Prefabs/star_number";

    /// <summary>
    /// Offset for the planet number, straight up by 2.45 with no horizontal shift.
    /// </summary>
    public static Vector2 PLANET_NUMBER_ROOT_OFFSET = new Vector2(0, 2.45f);
    #endregion

    #region Camera Constants
    /// <summary>
    /// GalaxyMap camera angle
    /// </summary>
    public static float CAMERA_ROTATION_GALAXY1_ANGLE = 8f;

    /// <summary>
    /// Rotation duration
    /// </summary>
    public static float CAMERA_ROTATION_DURATION = 1f;

    /// <summary>
    /// Star camera max z offset
    /// </summary>
    public static float STARCAMERA_MAXIMUM_Z_OFFSET = -30f;

    /// <summary>
    /// Background camera max z offset
    /// </summary>
    public static float BGCAMERA_MAXIMUM_Z_OFFSET = -20f;

    /// <summary>
    /// No offset for camera while the ratio is this
    /// </summary>
    public static float NO_Z_OFFSET_ASPECT_RATIO = 1.77777778f; 

    /// <summary>
    /// At this aspect ratio, cameras are at their maximum
    /// </summary>
    public static float MAX_Z_OFFSET_ASPECT_RATIO = 1.333333334f;
    #endregion

    #region Planet Number Assigmnents

    /// <summary>
    /// The star name vs text assigment
    /// </summary>
    public static Dictionary<int, int> STAR_NUMBERING = new Dictionary<int, int>()
{
    {
        101, 16
    },
    {
        102, 17
    },
    {
        103, 18
    },
    {
        104, 19
    },
    {
        105, 20
    },
    {
        106, 21
    },
    {
        107, 22
    },
    {
        108, 23
    },
    {
        109, 24
    },
    {
        110, 25
    },
    {
        111, 26
    },
    {
        112, 27
    },
    {
        113, 28
    },
    {
        114, 29
    },
    {
        115, 30
    },
    {
        116, 31
    },
    {
        117, 32
    },
    {
        118, 33
    },
    {
        119, 34
    },
    {
        120, 35
    }      
};
    #endregion

    #region Charge Systems
    /// <summary>
    /// Position assigment table
    /// </summary>
    public static Dictionary<int, List<Vector2>> CHARGE_POSITIONS = new Dictionary<int, List<Vector2>>();

    /// <summary>
    /// Moving speed for the partial charge movements
    /// </summary>
    public static float CHARGE_PARTIAL_MOVEMENT_SPEED = 0.15f;

    /// <summary>
    /// Moving speed for the rearraging of partial charges
    /// </summary>
    public static float CHARGE_REARRANGING_SPEED = 0.8f;

    /// <summary>
    /// Bounds of the partial-movement duration, 0.015 to 0.025; they sit beside the frame-rate
    /// bounds of 30 and 60 declared below.
    /// </summary>
    public static float CHARGE_PARTIAL_MOVEMENT_DURATION_MIN = 0.015f;

    public static float CHARGE_PARTIAL_MOVEMENT_DURATION_MAX = 0.025f;

    public static float CHARGE_PARTIAL_MOVEMENT_DURATION_MIN_FPS = 30f;

    public static float CHARGE_PARTIAL_MOVEMENT_DURATION_MAX_FPS = 60f;
    #endregion

    #region Background Music
    /// <summary>
    /// Same resource name that BACKGROUND_MUSIC_INFO gives for GameState.MENU_MAIN.
    /// </summary>
    public static string MENU_MUSIC = "galaxy25_first_impressions_theme_soundcheck_draft1";

    /// <summary>
    /// Keyed from 1, while GALAXY_BACKGROUND_MUSIC below is keyed from 0; its one track is the same
    /// resource as GALAXY_BACKGROUND_MUSIC[0].
    /// </summary>
    public static Dictionary<int, string> GALAXY_MUSIC = new Dictionary<int, string>
{
    { 1, "galaxy25_milky_way_map_screen_b1"}
};

    /// <summary>
    /// Its one track, under key 1, is the same resource as GAMEPLAY_BACKGROUND_MUSIC[0].
    /// </summary>
    public static Dictionary<int, string> INGAME_MUSIC = new Dictionary<int, string>
{
    { 1, "galaxy25_milky_way_in-game"}
};

    /// <summary>
    /// One track per game state. These entries set only resourceName, so volume keeps whatever
    /// default BackgroundMusicInfo gives it. A state with no entry here, such as
    /// GameState.SHOP_VIEW, makes the indexer throw KeyNotFoundException, so use TryGetValue for
    /// states that are not listed.
    /// </summary>
    public static Dictionary<GameState, BackgroundMusicInfo> BACKGROUND_MUSIC_INFO = new Dictionary<GameState, BackgroundMusicInfo>
{
    {
        GameState.INTRO_TEXT, 
        new BackgroundMusicInfo()
        {
            resourceName = "Story/galaxy25_suspense_atmos_style"
        }
    },
    {
        GameState.MENU_MAIN, 
        new BackgroundMusicInfo()
        {
            resourceName = "galaxy25_first_impressions_theme_soundcheck_draft1"
        }
    },
    {
        GameState.GALAXY_MAP, 
        new BackgroundMusicInfo()
        {
            resourceName = "galaxy25_milky_way_map_screen_b1"
        }
    },
    {
        GameState.GAME_REGULAR, 
        new BackgroundMusicInfo()
        {
            resourceName = "galaxy25_milky_way_in-game"
        }
    },
    {
        GameState.READER_SCREEN, 
        new BackgroundMusicInfo()
        {
            resourceName = "Story/amb_galactic_echoes"
        }
    }
};

    /// <summary>
    /// Galaxy map tracks keyed by index 0 and 1, each with volume 0.8 set explicitly.
    /// </summary>
    public static Dictionary<int, BackgroundMusicInfo> GALAXY_BACKGROUND_MUSIC = new Dictionary<int, BackgroundMusicInfo>
{
    {
        0, 
        new BackgroundMusicInfo()
        {
            resourceName = "galaxy25_milky_way_map_screen_b1",
            volume = 0.8f
        }
    },
    {
        1, 
        new BackgroundMusicInfo()
        {
            resourceName = "mus_galactic_echoes_meditative_galaxy_map",
            volume = 0.8f
        }
    }
};

    /// <summary>
    /// Gameplay tracks with the same keys and volume as GALAXY_BACKGROUND_MUSIC, so index 1 pairs
    /// the meditative map track with the meditative level track.
    /// </summary>
    public static Dictionary<int, BackgroundMusicInfo> GAMEPLAY_BACKGROUND_MUSIC = new Dictionary<int, BackgroundMusicInfo>
{
    {
        0, 
        new BackgroundMusicInfo()
        {
            resourceName = "galaxy25_milky_way_in-game",
            volume = 0.8f
        }
    },
    {
        1, 
        new BackgroundMusicInfo()
        {
            resourceName = "mus_galactic_echoes_meditative_level",
            volume = 0.8f
        }
    }
};

    /// <summary>
    /// Each key is a List&lt;int&gt; of ids, and List&lt;int&gt; compares by reference. A lookup
    /// with a newly built list never finds an entry, so code has to walk the pairs and test
    /// Contains on each key. Because of that, the two keys that both hold only 999999 do not
    /// collide.
    /// </summary>
    public static Dictionary<List<int>, BackgroundMusicInfo> STORY_MUSIC_RESOURCE = new Dictionary<List<int>, BackgroundMusicInfo>
{
    {
        new List<int>
        {
            // Ids 1, 10, 12 and 101 share the technical ambience track.
            1, 
            10, 
            12, 
            101
        }, 
        new BackgroundMusicInfo()
        {
            resourceName = "Story/amb_galactic_echoes_technical"
        }
    },
    {
        new List<int>
        {
            // Ids 8, 102, 104, 105, 106 and 110 share the harsher variant of that track.
            8, 
            102, 
            104, 
            105, 
            106, 
            110
        }, 
        new BackgroundMusicInfo()
        {
            resourceName = "Story/amb_galactic_echoes_technical_harsher"
        }
    },
    {
        new List<int>
        {
            // Story ids can also point at resources without the Story/ prefix, such as this
            // galaxy-map track.
            3, 
            15
        }, 
        new BackgroundMusicInfo()
        {
            resourceName = "mus_galactic_echoes_vr_galaxy_map"
        }
    },
    {
        new List<int>
        {
            13, 
            14
        }, 
        new BackgroundMusicInfo()
        {
            resourceName = "mus_galactic_echoes_vr_level"
        }
    },
    {
        new List<int>
        {
            5, 
            11
        }, 
        new BackgroundMusicInfo()
        {
            resourceName = "mus_galactic_echoes_meditative_galaxy_map"
        }
    },
    {
        new List<int>
        {
            4
        }, 
        new BackgroundMusicInfo()
        {
            resourceName = "mus_galactic_echoes_meditative_level"
        }
    },
    {
        new List<int>
        {
            // 108 also appears in DEADEND_PLANETS and SUSPENSE_MUSIC_RESOURCE.
            108, 
            109
        }, 
        new BackgroundMusicInfo()
        {
            resourceName = "Story/galaxy25_loss_slow"
        }
    },
    {
        new List<int>
        {
            // This key and the next both hold only 999999 but are separate list instances, so both
            // entries are stored.
            999999
        }, 
        new BackgroundMusicInfo()
        {
            resourceName = "Story/mus_galactic_echoes_action_loop"
        }
    },
    {
        new List<int>
        {
            999999
        }, 
        new BackgroundMusicInfo()
        {
            resourceName = "Story/galaxy25_suspense_atmos_style"
        }
    }
};

    /// <summary>
    /// Every id here also appears in DEADEND_PLANETS, which additionally holds 13, 14 and 15.
    /// </summary>
    public static List<int> SUSPENSE_MUSIC_RESOURCE = new List<int>() { 9, 12, 108, 114, 115, 118, 119 };

    /// <summary>
    /// Fade-in of 1.5 seconds, half a second longer than the fade-out below.
    /// </summary>
    public static float BACKGROUND_MUSIC_FADEIN_TIME = 1.5f;
    public static float BACKGROUND_MUSIC_FADEOUT_TIME = 1.0f;
    #endregion


    #region Themes Unlocks And IAP

    /// <summary>
    /// Starts off, and nothing in this class turns it on.
    /// </summary>
    public static bool IS_VIBRATION_ENABLED = false;
    #endregion

    #region Canvas Group Setting Constants
    /// <summary>
    /// Name of the root object that holds the menu canvas groups.
    /// </summary>
    public static string ROOT_MENUS_GAMEOBJECT_NAME = "Menus";

    /// <summary>
    /// Maps each canvas-group object name to a list of state pairs. Every pair here uses
    /// GameState.ALL_STATES as oldState, and names its target either through newState or through
    /// newStateList. Keys are plain strings, so a renamed object under ROOT_MENUS_GAMEOBJECT_NAME
    /// needs the matching key changed here.
    /// </summary>
    public static NamedGameStatePairs CANVAS_GROUP_SETTINGS = new NamedGameStatePairs()
    {
        {
            "CG_IntroTexts", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.INTRO_TEXT
                }
            }
        },
        {
            "CG_Archive", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.ARCHIVE
                }
            }
        },
        {
            "CG_GameButtons", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.GAME_REGULAR
                }
            }
        },
        {
            "CG_GameResult", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.GAME_OVER
                }
            }
        },
        {
            "CG_MainMenuButtons", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    // The target states come from GameStateManager.menuStates, read while this
                    // dictionary is initialized.
                    oldState    = GameState.ALL_STATES,
                    newStateList = GameStateManager.menuStates
                }
            }
        },
        {
            "CG_GalaxyButtons", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.GALAXY_MAP
                }
            }
        },
        {
            "CG_ReaderButtons", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.READER_SCREEN
                }
            }
        },
        {
            "CG_OptimizationButtons", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.GAME_OPTIMIZATION
                }
            }
        },
        {
            "CG_EditorLoadSaveButtons", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.GAME_EDITOR_FILES_SCREEN
                }
            }
        },
        {
            "CG_EditorButtons", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    // Covers two states, so in GAME_EDITOR_FILES_SCREEN this group and
                    // CG_EditorLoadSaveButtons both have a matching pair.
                    oldState = GameState.ALL_STATES,
                    newStateList = new List<GameState>()
                    {
                        GameState.GAME_EDITOR, GameState.GAME_EDITOR_FILES_SCREEN
                    }
                }
            }
        },
        {
            "CG_ConfirmNewAdventure", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.CONFIRM_NEW_ADVENTURE
                }
            }
        },
        {
            "CG_TutorialScreen", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.GAME_TUTORIAL_SCREEN
                }
            }
        },
        {
            "CG_LevelFeedback", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.GAME_LEVEL_FEEDBACK
                }
            }
        },
        {
            "CG_Signup", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.SIGNUP_MENU
                }
            }
        },
        {
            "CG_FinalFeedback", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.GAME_FINAL_FEEDBACK
                }
            }
        },
        {
            "CG_ShopScreen", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.SHOP_VIEW
                }
            }
        },
        {
            "CG_AskForFinalFeedback", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.ASK_FOR_FINAL_FEEDBACK
                }
            }
        },
        {
            "CG_ExitGameScreen", new List<GameStatePair>()
            {
                new GameStatePair()
                {
                    oldState = GameState.ALL_STATES,
                    newState = GameState.EXIT_GAME_STATE
                }
            }
        }
    };
    #endregion

    #region Game Effect Prefab Names
    /// <summary>
    /// Keys are exact Type objects, so a subclass of one of these effect types has no entry of its
    /// own.
    /// </summary>
    public static Dictionary<Type, string> EFFECT_PREFAB_NAMES = new Dictionary<Type, string>()
{
    { typeof(NoEffect), "block"         },
    { typeof(Sink), "goal"              },
    { typeof(Mine), "mine"              },
    { typeof(HalfAttractor), "attractor"},
    { typeof(HalfRepulsor), "repulsor"  },
    { typeof(Pusher), "pusher2"         },
    { typeof(Weak), "weak"              }
};
    #endregion

    #region Tutorial Constants
    /// <summary>
    /// Full resource paths for the tutorial base panel and the help panel.
    /// </summary>
    public static string TUTORIAL_PREFAB_BASE_NAME = "Graphics/Prefabs/TutorialPrefabs/TutorialBasePanel";

    public static string TUTORIAL_HELP_PANEL_NAME = "Graphics/Prefabs/TutorialPrefabs/TutorialHelpPanel";

    /// <summary>
    /// Maps a tutorial id to a star and map. Every TUTORIAL_* id below is a key here. For example,
    /// TUTORIAL_RT is 4, which gives starIndex 1001 and mapIndex 1. Ids 2, 3, 5 and 6 fill the rest
    /// of stars 1000 and 1001, and 1003 points at star 7, map 1.
    /// </summary>
    public static Dictionary<int, MapPointer> STAR_TUTORIAL_DICTIONARY = new Dictionary<int, MapPointer>
{
    { 1,    new MapPointer(){ starIndex = 1000, mapIndex = 1} },
    { 2,    new MapPointer(){ starIndex = 1000, mapIndex = 2} },
    { 3,    new MapPointer(){ starIndex = 1000, mapIndex = 3} },
    { 4,    new MapPointer(){ starIndex = 1001, mapIndex = 1} },
    { 5,    new MapPointer(){ starIndex = 1001, mapIndex = 2} },
    { 6,    new MapPointer(){ starIndex = 1001, mapIndex = 3} },
    { 7,    new MapPointer(){ starIndex = 2,    mapIndex = 2} },
    { 8,    new MapPointer(){ starIndex = 3,    mapIndex = 2} },
    { 9,    new MapPointer(){ starIndex = 4,    mapIndex = 1} },
    { 10,    new MapPointer(){ starIndex = 5,    mapIndex = 1} },
    { 11,    new MapPointer(){ starIndex = 10,    mapIndex = 1} },
    { 12,    new MapPointer(){ starIndex = 105,    mapIndex = 1} },
    { 13,    new MapPointer(){ starIndex = 101,    mapIndex = 1} },
    { 1003, new MapPointer(){ starIndex = 7    ,mapIndex = 1} }

};

    /// <summary>
    /// The keys are const ints, so they are fixed at compile time, and this initializer can use
    /// constants declared further down without reading unset values.
    /// </summary>
    public static Dictionary<int, string> STAR_TUTORIAL_NAME = new Dictionary<int, string>
{
    { TUTORIAL_BM, "basic movement" },
    { TUTORIAL_RT, "rotating tiles" },
    { TUTORIAL_SMC, "simultaneously moving charges" },
    { TUTORIAL_MCS, "stationary charges" },
    { TUTORIAL_MCP, "tiles with multiple charges" },
    { TUTORIAL_MT, "mine tiles" },
    { TUTORIAL_WT, "weak tiles" },
    { TUTORIAL_PT, "step tiles" },
    { TUTORIAL_AT, "attractor tiles" },
    { LOCKED_TUTORIAL, "???" }
};

    /// <summary>
    /// Tutorial ids of the help panel's recap buttons: keys of STAR_TUTORIAL_NAME, in its order.
    /// LOCKED_TUTORIAL is the key of the "???" text shown on a locked button.
    /// </summary>
    public const int TUTORIAL_BM = 1;
    /// <summary>
    /// Each id is a key in STAR_TUTORIAL_DICTIONARY; the gaps, such as 2, 3, 5 and 6, are ids with
    /// no recap name.
    /// </summary>
    public const int TUTORIAL_RT = 4;
    public const int TUTORIAL_SMC = 7;
    public const int TUTORIAL_MCS = 8;
    public const int TUTORIAL_MCP = 9;
    public const int TUTORIAL_MT = 10;
    public const int TUTORIAL_WT = 11;
    public const int TUTORIAL_PT = 12;
    public const int TUTORIAL_AT = 13;
    /// <summary>
    /// Has no entry in STAR_TUTORIAL_DICTIONARY, so it can name the locked text but cannot select a
    /// map.
    /// </summary>
    public const int LOCKED_TUTORIAL = -1;

    /// <summary>
    /// Names of the objects in the game buttons and the tutorial help panel that BindTutorialButtons looks up.
    /// </summary>
    public static string GO_BACK_BUTTON_NAME = "btnBackToGame";
    public static string TUTORIAL_HAND_NAME = "tutorialHand";
    public static string TUTORIAL_SCROLLBAR_NAME = "TutorialScrollbar";
    public static string TUTORIAL_SCROLL_VIEW_NAME = "TutorialScrollView";
    /// <summary>
    /// The opener names use the same suffixes, in the same order, as the TUTORIAL_* ids.
    /// </summary>
    public static string TUTORIAL_BM_OPENER = "TutorialBM";
    public static string TUTORIAL_RT_OPENER = "TutorialRT";
    public static string TUTORIAL_SMC_OPENER = "TutorialSMC";
    public static string TUTORIAL_MCS_OPENER = "TutorialMCS";
    public static string TUTORIAL_MCP_OPENER = "TutorialMCP";
    public static string TUTORIAL_MT_OPENER = "TutorialMT";
    public static string TUTORIAL_WT_OPENER = "TutorialWT";
    public static string TUTORIAL_PT_OPENER = "TutorialPT";
    public static string TUTORIAL_AT_OPENER = "TutorialAT";


    /// <summary>
    /// The intro tutorial texts
    /// </summary>
    public static string INTRO_TUTORIAL_TEXT = "Welcome onboard cryptoanalyst!\n\n As your captain I suggest you start your training at Earth before your real mission starts at Titan.";
    #endregion
    /// <summary>
    /// Name of the game database.
    /// </summary>
    public static string GAME_DATABASE_NAME = "db_soft_launch";

    /// <summary>
    /// Sending analytics events is switched on, while both internet flags below are switched off.
    /// </summary>
    public static bool SEND_ANALYTICS_EVENTS = true;

    public static bool USE_INTERNET_SERVICES = false;

    public static bool INTERNETCONNECTION_ENABLED = false;

    #region Local Asset Testing Constants
    /// <summary>
    /// Set to true in the local asset testing region.
    /// </summary>
    public static bool USE_IMMEDIATE_SIGNALS = true;
    #endregion

    #region Gestures
    /// <summary>
    /// The threshold for see if a swipe is a far movement or not.
    /// </summary>
    public static float SWIPE_DIRECTION_PROPORTION_THRESHOLD = 2.5f;

    /// <summary>
    /// The minimum swipe magnitude that will be treated as swiping
    /// </summary>
    public static float SWIPE_MINIMUM_MAGNITUDE = GetSwipeMagnitudeFromScreenDpi();

    /// <summary>
    /// Get minimum swipe magnitude
    /// </summary>
    private static float GetSwipeMagnitudeFromScreenDpi()
    {
        // We define the point for the swipe magnitude as 0.2 of the DPI.
        float screenWidth = Math.Max(Screen.width, Screen.height);
        // Unity returns 0 from Screen.dpi when it cannot determine the DPI, which makes the
        // product below 0 before it is clamped.
        float DPI = Screen.dpi;
        float PROPORTION = .2f;
        // For example, a 160 dpi screen gives 32, which already lies inside the 20 to 40 bounds; a
        // 400 dpi screen gives 80 before clamping.
        float swipeMagnitude = DPI * PROPORTION;

        // screenWidth is computed only for this log line and has no effect on the result.
        Debug.Log("Screen width: " + screenWidth + ", dpi: " + DPI + ", dots: " + swipeMagnitude);

        // Passed by ref with bounds 20 and 40; the value after this call is what the method
        // returns.
        MathUtils.Clamp(ref swipeMagnitude, 20f, 40f);

        return swipeMagnitude;

    }
    #endregion

    #region Device ID
    /// <summary>
    /// Stays 0 unless something assigns it. SWIPE_MINIMUM_MAGNITUDE is set up before it, so it
    /// reads the screen's DPI itself.
    /// </summary>
    public static float SCREEN_DPI;

    /// <summary>
    /// Stays null until CheckPlayerDeviceID or SetPlayerSpecificID runs, so call one of them before
    /// reading it.
    /// </summary>
    public static string playerDeviceID = null;

    /// <summary>
    /// Loads the stored id from PlayerPrefs, or creates and saves a new one when none is stored.
    /// </summary>
    public static void CheckPlayerDeviceID()
    {
        // PlayerPrefs.GetString returns an empty string for a missing key, so a player who has
        // never been assigned an id takes the else branch.
        if(PlayerPrefs.GetString ("playerID") != string.Empty)
        {
            playerDeviceID = PlayerPrefs.GetString("playerID");
        }
        else
        {           
            // The new id is the decimal text of DateTime.ToBinary, a 64-bit value that packs the
            // current local time's ticks and kind.
            SetPlayerSpecificID(DateTime.Now.ToBinary().ToString());
        }
    }

    /// <summary>
    /// Overwrites any stored id, both in memory and under the playerID key.
    /// </summary>
    public static void SetPlayerSpecificID(string id)
    {
        playerDeviceID = id;
        PlayerPrefs.SetString("playerID", playerDeviceID);
        // Saves right away, so the id is on disk even if the app stops before PlayerPrefs would
        // otherwise be written.
        PlayerPrefs.Save();
    }
    #endregion

    /// <summary>
    /// Ends with a slash, so callers append a prefab name to it.
    /// </summary>
    public static string FEEDBACK_PREFAB_BASE_NAME = "Graphics/Prefabs/FeedbackPrefabs/";


    #region Version
    /// <summary>
    /// Game version
    /// </summary>
    public static string VERSION = "0.2b1";

    /// <summary>
    /// One feedback endpoint per message type, keyed by the exact Type of the message.
    /// </summary>
    public static Dictionary<System.Type, string> BETA_FEEDBACK_URLS = new Dictionary<Type, string>
{
    { typeof(LevelFeedbackMessage), "http://203.0.113.10:2404/levelfeedback/"},
    { typeof(SignupMessage), "http://203.0.113.10:2404/betatesters/"},
    { typeof(FinalFeedbackMessage), "http://203.0.113.10:2404/finalfeedback/"}
};

    /// <summary>
    /// Flags that hide the beta polls and keep the editor and archive buttons hidden.
    /// </summary>
    public static bool HIDE_BETA_POLLS = true;

    public static bool SHOW_EDITOR_BUTTON = false;

    public static bool SHOW_ARCHIVE_BUTTON = false;
    #endregion

    /// <summary>
    /// Starting game state at Login
    /// </summary>
    public static GameState STARTING_GAME_STATE = GameState.INTRO_TEXT;

    /// <summary>
    /// Set all the planets as solved
    /// </summary>
    public static bool SET_ALL_PLANETS_AS_SOLVED = false;

    /// <summary>
    /// Two flags about playing on all galaxies; the unconditional one is set to true.
    /// </summary>
    public static bool ALLOW_PLAY_ON_ALL_GALAXIES = false;

    public static bool ALLOW_PLAY_ON_ALL_GALAXIES_UNCONDITIONALLY = true;

    /// <summary>
    /// Set all the planet status as not solved
    /// </summary>
    public static bool RESTRICT_PLANETS = true;

	/// <summary>
	/// Starts false, and nothing in this class sets it.
	/// </summary>
	public static bool HAS_GOT_COMPLIMENTARY_FT = false;

    /// <summary>
    /// Builds the charge layout table from a scene object and records the screen's aspect ratio.
    /// Call it before any code reads CHARGE_POSITIONS or ASPECT_RATIO.
    /// </summary>
    public static void ConstructConstants(GameObject chargePositionsObject)
    {
        // Filled in a local dictionary and assigned only at the end, so if a lookup throws partway
        // through, CHARGE_POSITIONS keeps its previous value.
        Dictionary<int, List<Vector2>> constructedDictionary = new Dictionary<int, List<Vector2>>();

        // Layouts exist for 1 to 8 charges; any other count has no key in the table.
        for (int i = 1; i <= 8; i++)
        {
            // Expects a descendant named "pos" plus the count, for example pos3.
            GameObject parentPosObject = chargePositionsObject.FindDescendantObject("pos" + i);
            List<Vector2> configList = new List<Vector2>();
            // Layout i reads the children named "0" up to i−1, so pos3 must have children 0, 1 and
            // 2, and the list holds exactly i positions.
            for (int j = 0; j < i; j++)
            {
                // localPosition is a Vector3; its conversion to Vector2 drops z, so only x and y
                // are kept and they stay relative to each child's parent.
                configList.Add(parentPosObject.FindDescendantObject(j.ToString()).transform.localPosition);
            }
            constructedDictionary[i] = configList;
        }

        CHARGE_POSITIONS = constructedDictionary;

        // Taking min and max makes the result the same in portrait and landscape.
        float relevantScreenHeight = Math.Min(Screen.height, Screen.width);
        float relevantScreenWidth = Math.Max(Screen.height, Screen.width);

        // Long side over short side, so it is always at least 1. For example, 1920×1080 gives
        // 1.777…, which matches NO_Z_OFFSET_ASPECT_RATIO, and 1024×768 gives 1.333…, which matches
        // MAX_Z_OFFSET_ASPECT_RATIO.
        ASPECT_RATIO = relevantScreenWidth / relevantScreenHeight;
    }
}
