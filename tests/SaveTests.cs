/*
 * Tests the save manager against real JSON files in the persistent folder. The tests cover the
 * first load, a save and load round trip, overlapping and disabled saves, corrupt files, recovery
 * from the temp copy, container ids, slots, the options update event, forwarding to the saver, and
 * reading options saved before versioning. Save and Load start the operation and run frames until
 * its callback fires. RecordingPlatform installs a RecordingSaver whose init finishes a frame late
 * and which logs the calls it receives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class RecordingSaver : JsonSaver
{
    public readonly List<string> calls = new List<string>();
    bool initComplete;

    /// <summary>
    /// Reports complete only after the coroutine below has run, one frame after Init.
    /// </summary>
    public override bool SaverInitComplet => initComplete;

    // As a platform's saver, it completes its init in a later frame: the first load waits for it.
    public override void Init(Action callback) => StartCoroutine(CompleteInit(callback));

    /// <summary>
    /// Yielding null delays by one frame; the flag is set before the callback so the callback
    /// already sees the saver as ready.
    /// </summary>
    IEnumerator CompleteInit(Action callback)
    {
        yield return null;
        initComplete = true;
        callback();
    }

    public override void BeginSuspendState() => calls.Add("suspend");

    public override void ResumeSuspendState() => calls.Add("resume");

    public override void OnUserSignIn() => calls.Add("sign in");

    public override void OnUserSignOut() => calls.Add("sign out");
}

public class RecordingPlatform : PlatformManager
{
    /// <summary>
    /// Static, so a test can reach the saver after Scene.Start has built the platform and it has
    /// made its saver.
    /// </summary>
    public static RecordingSaver saver;

    public override SaverBase MakeSaver(GameObject holder) => saver = holder.AddComponent<RecordingSaver>();
}

public class SaveTests
{
    /// <summary>
    /// Names of the normal save for slot 0, its temp copy, and the flag file that marks the temp
    /// copy as complete.
    /// </summary>
    const string SaveFile = "Normal_save_game_0.gd", TempFile = "Normal_TEMP_0.gd", TempFlag = "Normal_CompleteSavesTemp_0";

    static GameData Data => (GameData)SaveManager.GetAllSavedData();

    static BasicOption Options => SaveManager.GetSystemSavedData().GetOptionData;

    static void Save(bool systemSaveOnly = false)
    {
        bool saved = false;
        SaveManager.SaveNormalSave(() => saved = true, systemSaveOnly);
        // The callback flag is the only sign the save finished; RunUntil keeps stepping frames
        // until it is set.
        Scene.RunUntil(() => saved);
    }

    static void Load()
    {
        bool loaded = false;
        SaveManager.LoadNormalSave(() => loaded = true);
        Scene.RunUntil(() => loaded);
    }

    [Fact]
    public void FirstLoadWithoutASaveWritesOneFromTheCurrentData()
    {
        Scene.Start();

        SaveDataContainer saved = JsonUtility.FromJson<SaveDataContainer>(File.ReadAllText(Scene.SavePath(SaveFile)));
        // The file written at the first load is expected to hold the system data as its first
        // entry.
        Assert.Equal(typeof(SystemSaveData).FullName, saved.dataArray[0].dataType);
    }

    [Fact]
    public void SaveThenLoadBringsBackSystemAndGameData()
    {
        GameSaveManager saveManager = Scene.Start();
        List<string> events = new List<string>();
        saveManager.OnSaveBegin += () => events.Add("begin");
        saveManager.OnSaveDone += () => events.Add("done");
        Options.musicVolume = 0.25f;
        Options.AudioLanguage = "French";
        Scene.Records.SetDone(Scene.Achievements[0]);
        Data.playerName = "Ada";

        Save();
        Assert.Equal(new[] { "begin", "done" }, events);
        // After a finished save, neither the temp copy nor its flag should be left behind.
        Assert.False(File.Exists(Scene.SavePath(TempFile)));
        Assert.False(File.Exists(Scene.SavePath(TempFlag)));
        // The in-memory values are cleared so the asserts below can only pass if Load restores
        // them.
        SaveManager.SetSystemSavedData(null);
        Data.playerName = null;
        Load();

        Assert.Equal(0.25f, Options.musicVolume);
        Assert.Equal("French", Options.AudioLanguage);
        Assert.True(Scene.Records.IsDone(Scene.Achievements[0]));
        Assert.Equal("Ada", Data.playerName);
    }

    [Fact]
    public void ASaveAskedForWhileOneRunsIsDroppedAndOnlySystemSavesRunWhileSavingIsOff()
    {
        GameSaveManager saveManager = Scene.Start();
        int begun = 0, firstDone = 0, secondDone = 0;
        saveManager.OnSaveBegin += () => begun++;
        // The second request comes while the first is running: only one save begins, yet both
        // callbacks run once.
        SaveManager.SaveNormalSave(() => firstDone++);
        SaveManager.SaveNormalSave(() => secondDone++);
        Scene.RunUntil(() => !saveManager.Saving);
        Assert.Equal((1, 1, 1), (begun, firstDone, secondDone));

        saveManager.saveEnabled = false;
        // With saving off, a normal save does not begin, while a systemSaveOnly save still does
        // (begun goes from 1 to 2).
        SaveManager.SaveNormalSave();
        Assert.Equal(1, begun);
        Options.voiceVolume = 0.5f;
        Data.playerName = "not saved";
        Save(systemSaveOnly: true);
        Assert.Equal(2, begun);
        GameData unsaved = new GameData();
        // A fresh GameData filled with only the system data shows that this save writes a single
        // container entry.
        unsaved.FillSystemSaveDataContainer(SaveManager.GetSystemSavedData());
        Assert.Single(unsaved.GetSaveDataContainer.dataArray);
        saveManager.saveEnabled = true;
        SaveManager.SetSystemSavedData(null);
        Load();
        Assert.Equal(0.5f, Options.voiceVolume);
        // The player name was never saved while saving was off, so the load brings back the unset
        // name from the earlier save.
        Assert.Null(Data.playerName);
    }

    [Fact]
    public void ACorruptSaveIsResetThenWrittenGood()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        // The save file holds text that is not JSON before the scene starts, so the first load
        // meets a corrupt save.
        File.WriteAllText(Path.Combine(folder, SaveFile), "{ not json");

        Scene.Start(folder);

        // The first load is expected to replace the corrupt file with a readable container that
        // has a first entry.
        Assert.NotNull(JsonUtility.FromJson<SaveDataContainer>(File.ReadAllText(Scene.SavePath(SaveFile))).dataArray[0]);
    }

    [Fact]
    public void SaveFromTempRecoversOnlyWhenItsCompletionFlagExists()
    {
        GameSaveManager saveManager = Scene.Start();
        Data.playerName = "in temp";
        Save();
        string inTemp = File.ReadAllText(Scene.SavePath(SaveFile));
        Data.playerName = "newer";
        Save();
        // The older save ("in temp") is copied into the temp file, while the main file holds
        // "newer".
        File.WriteAllText(Scene.SavePath(TempFile), inTemp);

        AccessToken withoutFlag = new AccessToken();
        saveManager.StartCoroutine(saveManager.SaveFromTemp(SaveManager.GetNormalSavePath(), withoutFlag));
        Scene.Frames(5);
        // Without the flag file, recovery fails and the data in memory stays "newer".
        Assert.Equal(AccessStatus.Failed, withoutFlag.status);
        Assert.Equal("newer", Data.playerName);

        File.Create(Scene.SavePath(TempFlag)).Dispose();
        AccessToken withFlag = new AccessToken();
        saveManager.StartCoroutine(saveManager.SaveFromTemp(SaveManager.GetNormalSavePath(), withFlag));
        Scene.Frames(10);
        // With the flag file, recovery succeeds, loads "in temp", and removes both temp files; the
        // Load below shows the main file now holds it too.
        Assert.Equal(AccessStatus.Done, withFlag.status);
        Assert.Equal("in temp", Data.playerName);
        Assert.False(File.Exists(Scene.SavePath(TempFile)));
        Assert.False(File.Exists(Scene.SavePath(TempFlag)));
        Load();
        Assert.Equal("in temp", Data.playerName);
    }

    [Fact]
    public void ResetSaveAtContainerIdAndDeleteTempSaves()
    {
        GameSaveManager saveManager = Scene.Start();
        // Writes a string straight into container entry 6; the reset below is expected to clear
        // it.
        saveManager.SaveAtContainerId(6, "extra");
        Assert.Equal("extra", Data.ReadSaveData<string>(6));

        SaveManager.ResetNormalSaves();
        Scene.RunUntil(() => !saveManager.Saving);
        Assert.Null(Data.ReadSaveData<string>(6));

        File.WriteAllText(Scene.SavePath(TempFile), "");
        File.WriteAllText(Scene.SavePath(TempFlag), "");
        saveManager.DeleteTempSaves();
        // Two frames are enough for DeleteTempSaves to remove both the temp copy and its flag.
        Scene.Frames(2);
        Assert.False(File.Exists(Scene.SavePath(TempFile)));
        Assert.False(File.Exists(Scene.SavePath(TempFlag)));
    }

    [Fact]
    public void SlotsAreFilledSavedReloadedAppliedAndDeleted()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        GameSaveManager saveManager = Scene.Start(folder);
        Data.CurrentSlot = 2;
        // GameSlot.playedLevel is static, so it carries across restarts; the asserts read and set
        // it directly.
        GameSlot.playedLevel = 7;
        Save();
        Assert.False(saveManager.Saving);

        // Restarting from the same folder shows that only slot 2 was saved, marked as the current
        // slot.
        Scene.Start(folder);
        Assert.Null(Data.GetSlotData<GameSlot>(0));
        Assert.Null(Data.GetSlotData<GameSlot>(1));
        Assert.True(Data.GetSlotData<GameSlot>(2).IsCurrentSlotSave);
        Data.ApplySlotSaveData(2);
        Assert.Equal(7, GameSlot.playedLevel);
        Data.ResetSlotData(0);
        Data.CurrentSlot = 0;
        GameSlot.playedLevel = 3;
        Save();
        Load();
        Assert.Equal(3, Data.GetSlotData<GameSlot>(0).level);
        // Saving with slot 0 as current stores level 3 there and clears the current mark on slot
        // 2.
        Assert.False(Data.GetSlotData<GameSlot>(2).IsCurrentSlotSave);

        Data.DeleteSlotData(0, save: true);
        // The delete saves in the background, so frames are run before reloading to check that
        // slot 0 is gone and slot 2 is kept.
        Scene.Frames(20);
        Load();
        Assert.Null(Data.GetSlotData<GameSlot>(0));
        Assert.Equal(7, Data.GetSlotData<GameSlot>(2).level);
        Data.CurrentSlot = 0;
        // playedLevel is still 3, so saving with slot 0 as current writes level 3 into it again,
        // and the restart reads it back.
        Save();
        Scene.Start(folder);
        Assert.Equal(3, Data.GetSlotData<GameSlot>(0).level);
    }

    [Fact]
    public void LoadedOptionsReachOnNeedOptionsUpdateOnceInTheNextFrame()
    {
        GameSaveManager saveManager = Scene.Start();
        Options.musicVolume = 0.25f;
        Save();
        Options.musicVolume = 1f;
        List<float> applied = new List<float>();
        saveManager.OnNeedOptionsUpdate += () => applied.Add(Options.musicVolume);
        Load();
        // The event is expected once, in the first frame after the load, carrying the loaded
        // volume 0.25 rather than 1.
        Scene.Frames(1);
        Assert.Equal(new[] { 0.25f }, applied);
        // Two more frames with no load must not raise it again.
        Scene.Frames(2);
        Assert.Equal(new[] { 0.25f }, applied);
    }

    [Fact]
    public void SuspendResumeAndSignInOutReachTheSaver()
    {
        GameSaveManager saveManager = Scene.Start<RecordingPlatform>();

        saveManager.StartSuspendingState();
        saveManager.ResumeFromSuspendState();
        saveManager.OnUserSignIn();
        saveManager.OnUserSignOut();

        // Each manager call should reach the saver once, in the order made.
        Assert.Equal(new[] { "suspend", "resume", "sign in", "sign out" }, RecordingPlatform.saver.calls);
    }

    /// <summary>
    /// Has the layout of an option saved before it had a version field: only the two volumes.
    /// </summary>
    [Serializable]
    class OptionSavedWithoutVersion
    {
        public float voiceVolume = 0.2f;
        public float musicVolume = 0.3f;
    }

    /// <summary>
    /// On writing, names the stream's type as BasicOption, so reading it back builds a BasicOption
    /// from these two fields.
    /// </summary>
    class AsBasicOption : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName) => null;

        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = typeof(BasicOption).Assembly.FullName;
            typeName = typeof(BasicOption).FullName;
        }
    }

    [Fact]
    public void AnOptionSavedBeforeItsVersionGetsFullVoiceVolume()
    {
        MemoryStream stream = new MemoryStream();
        new BinaryFormatter { Binder = new AsBasicOption() }.Serialize(stream, new OptionSavedWithoutVersion());
        SaveDataContainer container = new SaveDataContainer();
        container.dataArray.Add(new SaveDataContainer.SaveData { data = stream.ToArray() });

        BasicOption option = (BasicOption)container.ReadData(0);

        // Data with no version is expected to get a voice volume of 1, keep its music volume of
        // 0.3, and be stamped with the current version.
        Assert.Equal((1f, 0.3f, BasicOption.CURRENT_VERSION), (option.voiceVolume, option.musicVolume, option.version));
    }
}
