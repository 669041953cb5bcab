/*
 * Sets up a test harness from two parts: game-side subclasses of the save manager, multi-slot
 * saved data and slot data, and a static Scene that builds the achievement assets once and then
 * starts a fresh play session per test. Start clears static state left by the previous session,
 * registers the assets under Resources, creates the manager objects and steps engine frames until
 * the save manager reports its first load. RunUntil and Frames advance the engine loop after that,
 * and Console captures console output around an action. Test parallelization is off because every
 * session shares this static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game's part: its save manager, saved data, slot data and assets.
public class GameSaveManager : SaveManager
{
    public override Type AllSavedDataType => typeof(GameData);
}

public class GameData : MultiSlotSavedData
{
    public string playerName;

    public override int SlotCount => 3;

    public override Type SaveSlotDataType => typeof(GameSlot);

    public override void FillSaveDataContainer()
    {
        // Base data is written first and playerName after it, so EffectiveReadSaveData must read
        // in the same order or values would be misaligned.
        base.FillSaveDataContainer();
        WriteNextSaveData(playerName);
    }

    protected override void EffectiveReadSaveData()
    {
        base.EffectiveReadSaveData();
        // Mirrors FillSaveDataContainer: base fields come first, then the one extra string.
        playerName = ReadNextSaveData<string>();
    }
}

[Serializable]
public class GameSlot : SaveSlotData
{
    /// <summary>
    /// Static, so one value is shared by every slot: FillDatas copies it into the slot's level, and
    /// ApplyDatas copies level back.
    /// </summary>
    public static int playedLevel;
    public int level;

    public override void OnAfterLoad() { }

    public override void OnBeforeSave() { }

    public override void FillDatas() => level = playedLevel;

    public override void ApplyDatas() => playedLevel = level;
}

/// <summary>
/// The engine's part: the assets under Resources, the first scene's objects and its frames.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Public so tests can compare against the same AchievementData objects that the registered
    /// AchievementList holds.
    /// </summary>
    public static readonly List<AchievementData> Achievements = new List<AchievementData>();
    static readonly AchievementList achievementList = ScriptableObject.CreateInstance<AchievementList>();
    static readonly EditorAchievementName levelIds = ScriptableObject.CreateInstance<EditorAchievementName>();
    public static readonly EditorUserManagerVar UserVar = ScriptableObject.CreateInstance<EditorUserManagerVar>();

    /// <summary>
    /// Builds four level achievements once per test run; for level 2, LevelFinish is "Level2",
    /// uniqueName is "Level2Done" and the name list maps magicAchievementId 2 to "Level2Done".
    /// </summary>
    static Scene()
    {
        levelIds.achievementNameList = new List<SimplifiedAchievementName>();
        for (uint level = 1; level <= 4; level++)
        {
            LevelsDoneAchievement achievement = ScriptableObject.CreateInstance<LevelsDoneAchievement>();
            achievement.LevelFinish = "Level" + level;
            Achievements.Add(new AchievementData { uniqueName = "Level" + level + "Done", achievement = achievement });
            levelIds.achievementNameList.Add(new SimplifiedAchievementName { magicAchievementId = level, achievementName = "Level" + level + "Done" });
        }
        // All four achievements sit in a single group of a single directory, and OnValidate is
        // called after the directory is assigned.
        achievementList.AllAchievementData = new AchievementDataDirectory { subDirectories = new List<AchievementGroup> { new AchievementGroup { achievementGroup = Achievements } } };
        achievementList.OnValidate();
        UserVar.TitleID = 42;
        UserVar.ServiceConfigurationID = "scid";
        UserVar.PS4AgeRating = 12;
        UserVar.TrophyServiceLabel = 3;
        UserVar.isGOG = true;
    }

    public static ShareManager Share { get; private set; }

    /// <summary>
    /// Read fresh on each access, so it reflects the current session's system saved data.
    /// </summary>
    public static AchievementSaveData Records => SaveManager.GetSystemSavedData().AchievementData;

    /// <summary>
    /// Depends on persistentDataPath, so after Start it points into that session's save folder.
    /// </summary>
    public static string SavePath(string file) => Path.Combine(Application.persistentDataPath, file);

    /// <summary>
    /// A new play session on the save folder (a new one when null), run until the first load is done.
    /// </summary>
    public static GameSaveManager Start<TPlatform>(string folder = null, bool withUserVar = true) where TPlatform : PlatformManager
    {
        // Clears static state from any previous session; reflection resets the init flags so
        // AchievementManager and MagicUserManager initialise again rather than treat the work as
        // done.
        EngineLoop.Reset();
        PlatformManager.singleton = null;
        typeof(AchievementManager).GetProperty("InitDone").SetValue(null, false);
        typeof(MagicUserManager).GetField("initDone", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        SceneManager.LoadScene("Menu");
        // Passing an earlier folder reuses its saves, for example to reload them; null gives an
        // empty temporary folder.
        Application.persistentDataPath = folder ?? Directory.CreateTempSubdirectory().FullName;
        Resources.Put("AchievementList", achievementList);
        Resources.Put("AchievementNameList", levelIds);
        // With withUserVar false, null is registered under "UserManagerVar", so a session can run
        // without that config.
        Resources.Put("UserManagerVar", withUserVar ? UserVar : null);

        GameSaveManager saveManager = new GameObject("SaveManager").AddComponent<GameSaveManager>();
        new GameObject("AchievementManager").AddComponent<AchievementManager>();
        new GameObject("LeaderboardManager").AddComponent<LeaderboardManager>();
        new GameObject("PlatformManager").AddComponent<TPlatform>();
        Share = new GameObject("ShareManager").AddComponent<ShareManager>();
        // Fails the test if the first load has not finished within 100 frames.
        RunUntil(() => saveManager.firstLoadDone);
        return saveManager;
    }

    public static GameSaveManager Start(string folder = null) => Start<PlatformManagerEditor>(folder);

    public static void RunUntil(Func<bool> done)
    {
        // done is checked before each frame, so nothing runs if it is already true; if it turns
        // true after three frames, frames 0 to 2 run and the assertion never fails.
        for (int frame = 0; !done(); frame++)
        {
            Assert.True(frame < 100, "not done after 100 frames");
            EngineLoop.RunFrame();
        }
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineLoop.RunFrame();
        }
    }

    /// <summary>
    /// What the engine's console shows while the action runs.
    /// </summary>
    public static string Console(Action action)
    {
        // Both streams feed one writer, so the text keeps the order in which it was printed. The
        // finally block restores the streams even when the action throws, and in that case the
        // exception propagates and no text is returned.
        StringWriter console = new StringWriter();
        TextWriter output = System.Console.Out, error = System.Console.Error;
        System.Console.SetOut(console);
        System.Console.SetError(console);
        try
        {
            action();
        }
        finally
        {
            System.Console.SetOut(output);
            System.Console.SetError(error);
        }
        return console.ToString();
    }
}
