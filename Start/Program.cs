using System;
using System.Reflection;
using JALVIBEX.ConsoleManagers;
using JALVIBEX.ConsoleManagers.Achievements;
using JALVIBEX.ConsoleManagers.Storage;
using JALVIBEX.ConsoleManagers.User;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The program's start: does the Unity player's part. Unity would load build scene 0; no scene
/// files exist, so this creates the objects that scene holds, with the game's classes and their
/// serialized fields set as the scene would, then runs the frame loop until the splash screens
/// are done and the first scene after them is active (or the frame limit passes).
/// </summary>
public static class Program
{
    const string BootScene = "Boot";
    const string FirstSceneAfterSplashScreens = "PreMainMenu";
    const int FrameLimit = 60 * 60;

    public static int Main(string[] args)
    {
        int frameLimit = args.Length > 0 ? int.Parse(args[0]) : FrameLimit;

        UnityHost.BuildScenes.Add(BootScene);
        UnityHost.PopulateScene = scene =>
        {
            if (scene.name == BootScene)
            {
                CreateBootScene();
            }
        };
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene loaded: " + scene.name + " (" + mode + ")");
        SceneManager.sceneUnloaded += scene => Console.WriteLine("Scene unloaded: " + scene.name);
        SceneManager.activeSceneChanged += (from, to) => Console.WriteLine("Active scene: " + to.name);
        UnityHost.Start(typeof(GameManager).Assembly);

        bool splashScreenOpen = false;
        bool done = UnityHost.RunUntil(() =>
        {
            if (SplashScreenController.SplashScreenOpen != splashScreenOpen)
            {
                splashScreenOpen = SplashScreenController.SplashScreenOpen;
                Console.WriteLine("SplashScreenOpen: " + splashScreenOpen + " at " + Time.time.ToString("0.00") + " s");
            }
            return !splashScreenOpen && SceneManager.GetActiveScene().name == FirstSceneAfterSplashScreens;
        }, frameLimit);
        Console.WriteLine(done
            ? "Boot sequence done: " + SceneManager.GetActiveScene().name + " is active after " + Time.frameCount + " frames."
            : "Frame limit of " + frameLimit + " frames reached; quitting.");
        UnityHost.Quit();
        return done ? 0 : 1;
    }

    /// <summary>
    /// Build scene 0: Rewired's input manager (input starts there), the persistent systems, then the
    /// boot sequence.
    /// </summary>
    static void CreateBootScene()
    {
        new GameObject("Rewired Input Manager").AddComponent<Rewired.InputManager>();

        GameObject platform = new GameObject("ConsoleManagers");
        RootConsoleManager root = platform.AddComponent<RootConsoleManager>();
        // The config asset: this scene runs the splash screens itself, so startup loads no other scene.
        root.ConsoleManagerConfig.m_AutoLoadOnStartup = false;
        platform.AddComponent<ConsoleUserManager>();
        platform.AddComponent<StorageManager>();
        platform.AddComponent<AchievementsManager>();
        platform.AddComponent<ConsoleStartup>();

        GameObject systems = new GameObject("Systems");
        systems.AddComponent<GameEvents>();
        systems.AddComponent<GameManager>();
        systems.AddComponent<BGInputManager>();
        systems.AddComponent<SystemsInitializer>();
        systems.AddComponent<PlayerLoginInfoManager>();
        systems.AddComponent<LocalizationInitializer>();
        systems.AddComponent<AkInitializer>();
        systems.AddComponent<SoundManager>();
        systems.AddComponent<JALVIBEXQuality>();

        GameObject boot = new GameObject("BootStrap");
        SplashScreenController splashScreens = boot.AddComponent<SplashScreenController>();
        SetField(splashScreens, "_splashScreenScenes", new[] { Splash("SplashScreen", 2f) });
        SetField(splashScreens, "_asianOnlySplashScreenScenes", new SplashScreenController.SplashScreenStruct[0]);
        SetField(splashScreens, "_firstSceneAfeterSplashScreen", FirstSceneAfterSplashScreens);
        BootStrap bootStrap = boot.AddComponent<BootStrap>();
        SetField(bootStrap, "_splashScreenController", splashScreens);
    }

    static SplashScreenController.SplashScreenStruct Splash(string scene, float seconds)
    {
        return new SplashScreenController.SplashScreenStruct
        {
            scene = new SceneReference { ScenePath = scene },
            TimeLength = seconds
        };
    }

    /// <summary>
    /// Sets a serialized field as the scene's data would.
    /// </summary>
    static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
