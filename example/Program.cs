/*
 * Runs the example game by hand, doing the engine's part itself. It first registers the
 * achievement list, the level-id names and the user settings under Resources, then adds the
 * manager components and runs frames until the save manager's first load is done. Next it changes
 * options, finishes Level1 so the level-end achievement is checked, sends a leaderboard time and
 * shares text. Finally it counts one more run, saves, drops the system data and loads the save
 * back, printing the state after each step. Main returns 0, and RunFramesUntil throws if a wait
 * lasts 1000 frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's own save manager: it names the game's saved data.
/// </summary>
public class ExampleSaveManager : SaveManager
{
    /// <summary>
    /// Main casts SaveManager.GetAllSavedData() to ExampleSavedData, so this must name that type.
    /// </summary>
    public override Type AllSavedDataType => typeof(ExampleSavedData);
}

/// <summary>
/// The game's saved data: the system data, then how many runs have saved.
/// </summary>
public class ExampleSavedData : AllSavedData
{
    /// <summary>
    /// Main increments this just before saving, so the file counts the run that wrote it.
    /// </summary>
    public int runs;

    public override void FillSaveDataContainer()
    {
        base.FillSaveDataContainer();
        // Written after everything the base class writes; EffectiveReadSaveData must read it back
        // at the same position.
        WriteNextSaveData(runs);
    }

    protected override void EffectiveReadSaveData()
    {
        base.EffectiveReadSaveData();
        // Mirrors FillSaveDataContainer: base data first, then the int, in the same order it was
        // written.
        runs = ReadNextSaveData<int>();
    }
}

/// <summary>
/// Starts the SDK as a game does, playing the engine's part: the assets under Resources, the first
/// scene's objects, then frames until each job is done.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // The first argument picks the save folder, and the path setter turns a relative path into
        // a full path against the working directory.
        Application.persistentDataPath = args.Length > 0 ? args[0] : "example-data";

        LevelsDoneAchievement finishLevel = ScriptableObject.CreateInstance<LevelsDoneAchievement>();
        // Ties this achievement to the scene named Level1, which Main makes active before the
        // level-end check.
        finishLevel.LevelFinish = "Level1";
        AchievementList achievements = ScriptableObject.CreateInstance<AchievementList>();
        achievements.AllAchievementData = new AchievementDataDirectory
        {
            Name = "All",
            subDirectories = new List<AchievementGroup> { new AchievementGroup { Name = "Levels", achievementGroup = new List<AchievementData>
            {
                new AchievementData { uniqueName = "FinishLevel1", achievement = finishLevel },
                new AchievementData { uniqueName = "Collect_20", achievement = ScriptableObject.CreateInstance<Achievement>() }
            } } }
        };
        // The editor rebuilds the name lookup when the asset is edited.
        achievements.OnValidate();
        EditorAchievementName levelIds = ScriptableObject.CreateInstance<EditorAchievementName>();
        levelIds.achievementNameList = new List<SimplifiedAchievementName> { new SimplifiedAchievementName { magicAchievementId = 1, achievementName = "FinishLevel1" } };
        EditorUserManagerVar userVar = ScriptableObject.CreateInstance<EditorUserManagerVar>();
        userVar.TitleID = 1234;
        // These are put before any manager exists, because AddComponent runs Awake and OnEnable
        // immediately and anything read there must already be registered.
        Resources.Put("AchievementList", achievements);
        Resources.Put("AchievementNameList", levelIds);
        Resources.Put("UserManagerVar", userVar);

        ExampleSaveManager saveManager = new GameObject("SaveManager").AddComponent<ExampleSaveManager>();
        new GameObject("AchievementManager").AddComponent<AchievementManager>();
        new GameObject("LeaderboardManager").AddComponent<LeaderboardManager>();
        new GameObject("PlatformManager").AddComponent<PlatformManagerEditor>();
        ShareManager shareManager = new GameObject("ShareManager").AddComponent<ShareManager>();
        // Start for the new components runs only in the next frame, so the first load needs frames
        // to finish.
        RunFramesUntil(() => saveManager.firstLoadDone);

        ExampleSavedData data = (ExampleSavedData)SaveManager.GetAllSavedData();
        Print("first load done: " + data.runs + " earlier run(s) saved; " + Describe());

        MagicUserManagerBase user = MagicUserManager.CurrentUserManager;
        Print("user: " + user.PlayerNickname + ", id " + user.UserIdString + ", logged in " + user.UserIsLogged() + ", can save " + user.SaveEnable + ", title id " + user.titleID);

        // These changes are only in memory until the save further down writes them.
        BasicOption options = SaveManager.GetSystemSavedData().GetOptionData;
        options.musicVolume = 0.5f;
        options.textLanguage = "French";
        Print("options changed: music volume 0.5, text language French");

        // This only makes Level1 the active scene name; no scene content is loaded.
        SceneManager.LoadScene("Level1");
        AchievementManager.singleton.CheckEndLevelAchievement(new List<uint> { 1 });
        Print("level Level1 finished; " + Describe());

        LeaderboardManager.singleton.SendTimeToLeaderboard(83.5f, "Level1");
        Print("time 83.5 sent to the Level1 leaderboard");

        shareManager.ShareText("I finished Level1!");
        Print("text shared");

        data.runs++;
        bool saved = false;
        // The callback flips the flag, and RunFramesUntil keeps stepping frames until the save
        // reports completion.
        SaveManager.SaveNormalSave(() => saved = true);
        RunFramesUntil(() => saved);
        Print("saved to " + SaveManager.GetFullSavePath());

        // Clearing the system data first means the values printed after the load come from what
        // LoadNormalSave restores.
        SaveManager.SetSystemSavedData(null);
        bool loaded = false;
        SaveManager.LoadNormalSave(() => loaded = true);
        RunFramesUntil(() => loaded);
        Print("loaded back: " + data.runs + " run(s) saved; " + Describe());
        return 0;
    }

    /// <summary>
    /// Builds one status line from the system data, for example "music volume 0.5, text language
    /// 'French', achievements [FinishLevel1 done sent]".
    /// </summary>
    static string Describe()
    {
        BasicOption options = SaveManager.GetSystemSavedData().GetOptionData;
        IEnumerable<string> records = SaveManager.GetSystemSavedData().AchievementData.achievementsActivated
            .Select(record => record.achievementName + (record.activated ? " done" : "") + (record.sent ? " sent" : ""));
        return "music volume " + options.musicVolume + ", text language '" + options.textLanguage + "', achievements [" + string.Join(", ", records) + "]";
    }

    /// <summary>
    /// Checks the condition before each frame, so a condition that already holds runs no frame; the
    /// exception comes after exactly 1000 RunFrame calls.
    /// </summary>
    static void RunFramesUntil(Func<bool> done)
    {
        for (int frame = 0; !done(); frame++)
        {
            if (frame == 1000)
            {
                throw new TimeoutException("not done after 1000 frames");
            }
            EngineLoop.RunFrame();
        }
    }

    static void Print(string line)
    {
        Console.WriteLine("example: " + line);
    }
}
