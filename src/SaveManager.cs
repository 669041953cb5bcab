/*
 * Loads and saves the game's data through a platform-provided SaverBase, with an optional cloud
 * copy. Awake builds the data container from AllSavedDataType. InitSaveManager then waits for
 * PlatformManager, gets the saver, waits for its init and runs FirstLoad, which loads the local or
 * cloud copy or asks the player through OpenCloudSaveConflictWindow. A save writes a temp file and
 * a completion flag before replacing the real file, so SaveFromTemp can rebuild the real file.
 * One-shot callbacks are queued in the Temp actions and cleared after they fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Magic.Helpers;
using UnityEngine;

/// <summary>
/// SaveCallback and LoadCallback store the second flag in needToLoadFromTempBeforeSave, so the next
/// save or load first tries to rebuild the real file from the temp copy.
/// </summary>
public delegate void SaveCallback(bool saveSuccessfull, bool needToLoadFromTempBeforeSave);

public delegate void LoadCallback(bool loadSuccessfull, bool needToLoadFromTempBeforeSave);

public enum SaveType
{
    Local = 0,
    Cloud = 1
}

public abstract class SaveManager : SingletonNoEdit<SaveManager>
{
    // static allSavedData to be separate from mono instance
    protected static AllSavedData allSavedData;

    protected SystemSaveData SystemData;
    /// <summary>
    /// When false, FirstLoad skips every cloud check and loads locally, and DoSave passes false as
    /// the cloud flag when it writes the real file.
    /// </summary>
    [HideInInspector]
    public bool doCloudSave = true;
    public bool hasCloudLoaded = false;

    public AllSavedData AllSavedData
    {
        get => allSavedData;
        set => allSavedData = value;
    }

    /// <summary>
    /// Checked by CanSave: when false, full saves and every load return at once, while system-only
    /// saves still run because Save skips the check for them.
    /// </summary>
    public bool saveEnabled = true;
    
    /// <summary>
    /// Set by the callback that InitSaveManager hands to FirstLoad, which fires when the chosen
    /// load reports done.
    /// </summary>
    public bool firstLoadDone { get; private set; } = false;
    
    public bool systemFirstLoadDone { get; private set; } = false;
    public int saveDataVersion { get; private set; } = 0;

    public bool Saving { get; protected set; } = false;

    /// <summary>
    /// True while the conflict window waits for the player's choice; EffectiveFirstLoad clears it
    /// on entry, so FirstLoad sets it after the forced local load.
    /// </summary>
    public bool IsInSaveConflict { get; private set; } = false;

    public static SavePaths normalSavePaths = new SavePaths("Normal");
    private static SavePaths backupSavePaths = new SavePaths("Backup");

    private bool wasPlaying = false;
    /// <summary>
    /// Copied from the last save or load callback; when true, the next DoSave or DoLoad runs
    /// SaveFromTemp before its own work.
    /// </summary>
    private bool needToLoadFromTempBeforeSave = false;
    /// <summary>
    /// Snapshot taken by Save for a system-only save; SystemSave makes it the live SystemData, and
    /// DoSave fills the container from it.
    /// </summary>
    private SystemSaveData systemDataTemp = null;

    private SaverBase saver;

    #region Save callback
    /// <summary>
    /// Save adds handlers with +=, and the next SaveCallback fires them together and then clears
    /// them, so each runs once.
    /// </summary>
    Action OnSaveDoneTemp; // for various on demand callback
    /// <summary>
    /// LoadCallback fires these after every finished load, successful or not, and then clears them.
    /// </summary>
    Action OnLoadDoneTemp;
    /// <summary>
    /// Fired and cleared only on a successful load; after a failed load it stays queued for the
    /// next load that succeeds.
    /// </summary>
    Action OnLoadOkTemp;

    public Action OnSaveBegin; // for system wide callback (ui and such)
    public Action OnSaveDone;
    #endregion

    public static SystemSaveData GetSystemSavedData()
    {
        if (singleton.SystemData == null)
        {
            singleton.SystemData = new SystemSaveData();
        }
        return singleton.SystemData;
    }

    public static void SetSystemSavedData(SystemSaveData data)
    {
        singleton.SystemData = data;
    }

    /// <summary>
    /// Drops the remainder below roundTicks and keeps the DateTime kind; with TicksPerMinute, a
    /// time 12 minutes 42.5 seconds past the hour becomes 12 minutes 0 seconds.
    /// </summary>
    static DateTime TrimDate(DateTime date, long roundTicks) 
    {
        return new DateTime(date.Ticks - date.Ticks % roundTicks, date.Kind);
    }

    bool initDone = false;
    protected bool alreadyloading;

    public static bool InitDone
    {
        get
        {
            return singleton && singleton.initDone;
        }
    }

    /// <summary>
    /// Must name a type with a public parameterless constructor; Awake creates it with
    /// Activator.CreateInstance and keeps it only if it derives from AllSavedData, otherwise
    /// allSavedData is left as it was.
    /// </summary>
    public abstract Type AllSavedDataType { get; }

    public override void Awake()
    {
        base.Awake();

        object dataObj = Activator.CreateInstance(AllSavedDataType);

        if (dataObj is AllSavedData data)
        {
            allSavedData = data;
        }
        StartCoroutine(singleton.InitSaveManager());
    }

    IEnumerator InitSaveManager()
    {
        while (AllSavedData == null)
        {
            yield return null;
        }

        while (PlatformManager.singleton == null)
        {
            yield return null;
        }

        // Create the file saver (can be overide in the platform manager) and create the cloud saver from the platform settings
        saver = PlatformManager.singleton.MakeSaver(singleton.gameObject);

        // InitOk is the saver's init callback; the base SaverBase.Init calls it immediately, so
        // initDone can become true in this same frame.
        if (initDone == false)
        {
            // Loading waits for the saver's init, which may complete in a later frame, since Load
            // returns early until SaverInitComplet.
            saver.Init(InitOk);
            while (!saver.SaverInitComplet)
            {
                yield return null;
            }
            FirstLoad(() => firstLoadDone = true);
        }

        yield return null;
    }

    public void Start()
    {

    }

    public void Update()
    {
        if (needUpdateOption)
        {
            needUpdateOption = false;
            OnNeedOptionsUpdate?.Invoke();
        }
    }

    /// <summary>
    /// Runs once: alreadyloading is never cleared in this class, so later calls do nothing and
    /// their callbacks never fire.
    /// </summary>
    public void FirstLoad(Action callback)
    {
        if(alreadyloading == false)
        {
            alreadyloading = true;
            if(doCloudSave && saver.CloudSaver != null)
            {
                DateTime defaultCloudTime = saver.CloudSaver.GetDefaultCloudSaveDate();
                DateTime cloudSaveDate = TrimDate(saver.CloudSaver.GetCloudSaveDate(), TimeSpan.TicksPerMinute);//Grade at once can vary in cloud, keep it at minute level saved is enough
                // The cloud copy counts only if cloud saving is enabled, the copy exists and its
                // trimmed date differs from the default date. Example: a local file written 41 min
                // 30 s past the hour and a cloud copy at 41 min 5 s both trim to 41 min, so there
                // is no conflict and the cloud copy loads; with no local file the cloud copy also
                // loads.
                if (saver.IsCloudSaveEnabled() && saver.CloudSaver.CloudSaveExists()  && cloudSaveDate != defaultCloudTime)
                {
                    bool normalSaveFileExists = File.Exists(GetFullSavePath());
                    DateTime normalSaveDate = TrimDate(File.GetLastWriteTime(GetFullSavePath()).ToUniversalTime(), TimeSpan.TicksPerMinute);
                    // Compare the levels of the two saves
                    // If the dates are the same don't go into conflict
                    // If one of the two doesn't exist go with the save that does exist
                    if(normalSaveFileExists && cloudSaveDate.CompareTo(normalSaveDate) != 0) // if both saves exist and are out of sync, go into conflict
                    {
                        EffectiveFirstLoad(() => systemFirstLoadDone = true, SaveType.Local); // system file should never go into conflict resolution, force local system file
                        IsInSaveConflict = true;
                        OpenCloudSaveConflictWindow(normalSaveDate, cloudSaveDate, (SaveType type) =>
                        {
                            EffectiveFirstLoad(callback, type);
                        });
                    }
                    else // no conflict
                    {
                        EffectiveFirstLoad(callback, SaveType.Cloud);
                    }
                }
                else
                {
                    EffectiveFirstLoad(callback,SaveType.Local);
                }
            }
            else
            {
                EffectiveFirstLoad(callback,SaveType.Local);
            }
        }
    }

    /// <summary>
    /// A Cloud choice falls back to Local when LoadFromCloud returns false or throws; on success,
    /// SaveNormalSave writes the loaded data to the local file so both copies match. The callback
    /// goes to LoadFromCloud and, after a fallback, also to LoadNormalSave.
    /// </summary>
    void EffectiveFirstLoad(Action callback, SaveType type)
    {
        IsInSaveConflict = false;
        if (type == SaveType.Cloud)
        {
            try
            {
                if(singleton.LoadFromCloud(callback))
                {
                    SaveNormalSave(null, false);
                }
                else
                {
                    type = SaveType.Local;
                }
            }
            catch
            {
                type = SaveType.Local;
            }
        }
        if (type == SaveType.Local)
        {
            try
            {
                LoadNormalSave(callback);
            }
            catch(Exception e)
            {
                MagicDebug.DebugLogException(e);
            }
        }
    }

    public void InitOk()
    {
        if(initDone == false)
        {
            initDone = true;
        }

    }

    /// <summary>
    /// The default never calls the callback, so the first load stays pending and IsInSaveConflict
    /// stays true; an override must show the choice and pass the chosen SaveType to the callback.
    /// </summary>
    public virtual void OpenCloudSaveConflictWindow(DateTime localSaveDate, DateTime cloudSaveDate, Action<SaveType> callback)
    {
       
    }

    /// <summary>
    /// A null container is ignored; otherwise the data goes to AllSavedData and an options update
    /// is queued, which Update raises on the next frame.
    /// </summary>
    public static void SetSaveDataContainer(object loadedData)
    {
        if (loadedData != null)
        {
            allSavedData.SetSaveDataContainer(loadedData);
            singleton.needUpdateOption = true;
        }
    }

    public static SavePaths GetNormalSavePath()
    {
        return normalSavePaths;
    }

    public static SavePaths GetBackupSavePath()
    {
        return backupSavePaths;
    }

    public static SavePaths GetPath()
    {
        return normalSavePaths;
    }

    /// <summary>
    /// Root path plus the normal file name; it needs the saver, which exists only after
    /// InitSaveManager has run.
    /// </summary>
    public static string GetFullSavePath()
    {
	    return singleton.saver.RootSavePath + GetNormalSavePath().pathSave;
    }

    /// <summary>
    /// Starts a save without queuing an on-demand callback; SaveCallback still fires the callbacks
    /// already queued.
    /// </summary>
    public static void SaveTypeSave()
    {
        if (singleton.saver.SaverInitComplet == false)
        {
            return;
        }
        if (CanSave())
        {
            singleton.StartCoroutine(singleton.DoSave(singleton.needToLoadFromTempBeforeSave,GetPath(),SaveCallback));
        }
    }

    /// <summary>
    /// Logs exceptions instead of throwing; systemSaveOnly bypasses the readiness and saveEnabled
    /// checks in Save.
    /// </summary>
    public static void SaveNormalSave(Action callback = null, bool systemSaveOnly = false)
    {
        try
        {
            Save(GetNormalSavePath(), callback, systemSaveOnly);
        }
        catch (Exception e)
        {
            MagicDebug.DebugLogException(e);
        }
    }

    public static void LoadNormalSave(Action callback = null)
    {
        try
        {
            singleton.StartCoroutine(singleton.Load(GetNormalSavePath(), callback));
        }
        catch (Exception e)
        {
            MagicDebug.DebugLogException(e);
        }
    }

    /// <summary>
    /// The callback is queued before the coroutine starts and fired by SaveCallback when DoSave
    /// ends; if starting throws, OnSaveDone is still raised so its listeners see the end.
    /// </summary>
    static void Save(SavePaths paths, Action callback = null, bool systemSaveOnly = false)
    {
        if (!systemSaveOnly && (singleton.saver.SaverInitComplet == false || !CanSave()))
        {
            return;
        }
        try
        {
            singleton.OnSaveDoneTemp += callback;
            if (systemSaveOnly)
            {
                singleton.systemDataTemp = SaveManager.GetSystemSavedData();
                SystemSave(paths, callback);
            }
            else 
            {
                singleton.StartCoroutine(singleton.DoSave(singleton.needToLoadFromTempBeforeSave, paths, SaveCallback));
            }
        }
        catch (Exception e)
        {
            MagicDebug.DebugLogException(e);
            if (singleton.OnSaveDone != null)
            {
                singleton.OnSaveDone();
            }
        }
    }

    static void SystemSave(SavePaths paths, Action callback = null)
    {
        try
        {
            singleton.SystemData = singleton.systemDataTemp;
            singleton.StartCoroutine(singleton.DoSave(singleton.needToLoadFromTempBeforeSave, paths, SaveCallback,true));
        }
        catch (Exception e)
        {
            MagicDebug.DebugLogException(e);
            if (singleton.OnSaveDone != null)
            {
                singleton.OnSaveDone();
            }
        }
    }

    static bool CanSave()
    {
        return singleton != null && singleton.saver.SaverInitComplet && singleton.saveEnabled;
    }

    /// <summary>
    /// A call made while Saving is true does nothing, not even its callbacks. Order: optional temp
    /// recovery, stamp the cloud save time, fill the container (from the snapshot for system-only
    /// saves), write the temp file, create the completion flag, replace the real file, then delete
    /// the flag and temp file. The flag exists from the temp write until the real write finishes,
    /// so if the run stops in between, SaveFromTemp finds both files and rebuilds the real save.
    /// </summary>
    IEnumerator DoSave(bool needToLoadFromTemp, SavePaths paths, SaveCallback saveCallBack, bool systemSaveOnly = false)
    {
        if (!Saving)
        {
            if (singleton.OnSaveBegin != null)
            {
                singleton.OnSaveBegin();
            }
            Saving = true;
            short step = 0;

            string pathTemp = saver.RootSavePath + paths.pathTemp;
            string pathTempComplete = saver.RootSavePath + paths.pathTempComplete;
            string savePath = saver.RootSavePath + paths.pathSave;

            AccessToken foundFile = new AccessToken();

            // Finishes an earlier interrupted save first, so its temp copy is not overwritten by
            // this run's temp file.
            if (needToLoadFromTemp)
            {
                yield return StartCoroutine(SaveFromTemp(paths, foundFile));
                needToLoadFromTemp = false;
            }

            GetSystemSavedData().SetCloudSaveTime();
            if (systemSaveOnly)
            {
                allSavedData.FillSystemSaveDataContainer(systemDataTemp);
            }
            else
            {
                allSavedData.FillSaveDataContainer();
            }
            object saveData = allSavedData.GetSaveDataContainer;

            // Save to temp file
            step = 1;
            yield return StartCoroutine(saver.DeleteSaveFile(pathTempComplete));
            saver.DeleteSaveFile(pathTemp);//Do not wait for this one
            step = 2;
            yield return StartCoroutine(saver.SaveToFile(pathTemp,saveData,false));
            step = 3;
            saver.CreateTempFlag(pathTempComplete);//First phase complet save
            bool cloudSaveOk = false;
                //Save to real slot
            step = 4;
            yield return StartCoroutine(saver.DeleteSaveFile(savePath));
            step = 5;

            // Only the real file write passes doCloudSave; the temp copies never go to the cloud.
            yield return StartCoroutine(saver.SaveToFile(savePath, saveData, doCloudSave));

            step = 6;
            // Delete temps
            yield return StartCoroutine(saver.DeleteSaveFile(pathTempComplete));
            yield return StartCoroutine(saver.DeleteSaveFile(pathTemp));
            cloudSaveOk = true;
            Saving = false;
            // If the save failed in the save process, try loading the temp file
            if (step >= 4 && step < 6 && !cloudSaveOk)
            {
                needToLoadFromTemp = true;
                foundFile.status = AccessStatus.Failed;
            }

            if (foundFile.status == AccessStatus.Failed)
            {
                yield return StartCoroutine(SaveFromTemp(paths, foundFile));
                if (foundFile.status == AccessStatus.Done)
                {
                    needToLoadFromTemp = false; //If loading from temp doesn't failed it means that normal task were processed 
                }
            }


            // The callback always gets true as its success flag; SaveCallback stores its second
            // argument for the next save or load.
            if (saveCallBack != null)
            {
                saveCallBack(true, needToLoadFromTemp);
            }
            if (singleton && singleton.OnSaveDone != null)
            {
                singleton.OnSaveDone();
            }
        }
    }

    public void DeleteTempSaves()
    {
        StartCoroutine(saver.DeleteSaveFile(saver.RootSavePath + GetNormalSavePath().pathTemp));
        StartCoroutine(saver.DeleteSaveFile(saver.RootSavePath + GetNormalSavePath().pathTempComplete));
    }

    /// <summary>
    /// Fires and clears the queued save callbacks, then records whether the next save or load must
    /// recover from temp.
    /// </summary>
    static void SaveCallback(bool saveSuccessfull, bool needToLoadFromTempBeforeSave)
    {
        if (singleton.OnSaveDoneTemp != null)
        {
            singleton.OnSaveDoneTemp();
            singleton.OnSaveDoneTemp = null;
        }
        singleton.needToLoadFromTempBeforeSave = needToLoadFromTempBeforeSave;
    }

    /// <summary>
    /// Needs both the completion flag and the temp file. It then deletes the real file, reads the
    /// temp file through the saver, refills the container from memory, writes the real file without
    /// cloud, deletes both temp files and ends Done. A flag with no temp file, or no flag at all,
    /// ends Failed. With the base SaveFileExists, which returns true, the rebuild always runs.
    /// </summary>
    public IEnumerator SaveFromTemp(SavePaths paths, AccessToken foundFile)
    {
        foundFile.status = AccessStatus.Processing;

        string pathTemp = saver.RootSavePath + paths.pathTemp;
        string pathTempComplete = saver.RootSavePath + paths.pathTempComplete;
        string savePath = saver.RootSavePath + paths.pathSave;
        
        if (saver.SaveFileExists(pathTempComplete))
        {
            if (saver.SaveFileExists(pathTemp))
            {
                // Delete the save
                yield return StartCoroutine(saver.DeleteSaveFile(savePath));

                // Load the save
                yield return StartCoroutine(saver.LoadFromFile(pathTemp, foundFile));
                GetSystemSavedData().SetCloudSaveTime();
                allSavedData.FillSaveDataContainer();
                object saveData = allSavedData.GetSaveDataContainer;

                yield return StartCoroutine(saver.SaveToFile(savePath, saveData, false));
                yield return StartCoroutine(saver.DeleteSaveFile(pathTempComplete));
                yield return StartCoroutine(saver.DeleteSaveFile(pathTemp));

                foundFile.status = AccessStatus.Done;
            }
            else
            {
                saver.DeleteSaveFile(pathTemp);
                foundFile.status = AccessStatus.Failed;
            }
        }
        else
        {
            foundFile.status = AccessStatus.Failed;
        }

        yield return null;
    }

    /// <summary>
    /// Callbacks are queued only after the readiness check passes, so a load skipped because the
    /// saver is not ready or saving is disabled never fires them.
    /// </summary>
    IEnumerator Load(SavePaths paths, Action callback = null, Action callbackOnlyOk = null)
    {
        if (!saver.SaverInitComplet || !CanSave())
        {
            yield break;
        }

        OnLoadDoneTemp += callback;
        OnLoadOkTemp += callbackOnlyOk;


        yield return StartCoroutine(DoLoad(paths, LoadCallback));
    }

    /// <summary>
    /// Kept on the instance, not per call. Trace for a file that never reads: fail, reset, nbTry 1,
    /// retry; fail, nbTry 2, retry; fail, nbTry 3, report failure and reset to 0, for three reads
    /// in all.
    /// </summary>
    int nbTry = 0;
    /// <summary>
    /// After a failed load the saves are reset to the current container, and the load is retried
    /// while fewer than three retries have been made; after the last retry the load reports failure.
    /// </summary>
    public IEnumerator DoLoad(SavePaths paths, LoadCallback loadCallBack)
    {
        AccessToken foundFile = new AccessToken();

        short step = 0;
        string savePath = saver.RootSavePath + paths.pathSave;
        step = 1;

        if (needToLoadFromTempBeforeSave)
        {
            yield return StartCoroutine(SaveFromTemp(paths, foundFile));
        }
        step = 2;
        yield return StartCoroutine(saver.LoadFromFile(savePath, foundFile));

        if (foundFile.status == AccessStatus.Failed && step >= 2)
        {
            // A failed read rewrites the file from the current container before the next attempt.
            yield return StartCoroutine(DoResetSaves(paths));
            nbTry++;
            if(nbTry < 3)
            {
                yield return StartCoroutine(DoLoad(paths,loadCallBack));
            }
            else
            {
                nbTry = 0;
                loadCallBack(false, false);
            }
            yield break;
        }
        // The counter is reset when a load gets past the failure check or runs out of retries, so
        // a later load starts again with a full set of retries.
        nbTry = 0;
        loadCallBack(foundFile.status == AccessStatus.Done, false);
    }

    /// <summary>
    /// Passes the current container back through SetSaveDataContainer, which also queues an options
    /// update, then saves it with no callback and no temp recovery; if a save is already running,
    /// DoSave skips this write.
    /// </summary>
    IEnumerator DoResetSaves(SavePaths paths)
    {
        SetSaveDataContainer(allSavedData.GetSaveDataContainer);

        yield return StartCoroutine(DoSave(false, paths, null));
    }

    /// <summary>
    /// Stores the temp flag first, then fires the success-only callbacks if the load worked, and
    /// the done callbacks in every case.
    /// </summary>
    static void LoadCallback(bool loadSuccessfull, bool needToLoadFromTempBeforeSave)
    {
        singleton.needToLoadFromTempBeforeSave = needToLoadFromTempBeforeSave;
        
        if (loadSuccessfull)
        {
            if (singleton.OnLoadOkTemp != null)
            {
                singleton.OnLoadOkTemp();
                singleton.OnLoadOkTemp = null;
            }
        }
        if (singleton.OnLoadDoneTemp != null)
        {
            singleton.OnLoadDoneTemp();
            singleton.OnLoadDoneTemp = null;
        }
    }

    public void SaveAtContainerId(int id, object data)
    {
        allSavedData.FillSaveDataContainer(id, data);
    }

    /// <summary>
    /// The follow-up save is subject to CanSave, so with saving disabled only the in-memory data is
    /// reset.
    /// </summary>
    public static void ResetNormalSaves()
    {
        allSavedData.ResetSaveData();
        SaveNormalSave();
    }

    public static AllSavedData GetAllSavedData()
    {
        return allSavedData;
    }

    public void OnUserSignIn()
    {
        saver.OnUserSignIn();
    }

    public void OnUserSignOut()
    {
        saver.OnUserSignOut();
    }

    /// <summary>
    /// Both suspend methods check saver, which is set only once InitSaveManager has got it from
    /// PlatformManager.
    /// </summary>
    public void StartSuspendingState()
    {
        if (saver != null)
        {
            saver.BeginSuspendState();
        }
    }

    public void ResumeFromSuspendState()
    {
        if (saver != null)
        {
            saver.ResumeSuspendState();
        }
    }

    public void SaveToCloud(object data)
    {
        saver.CloudSaver.SaveToCloud(data);
    }

    public bool LoadFromCloud(Action callback = null)
    {
        return saver.CloudSaver.LoadFromCloud(callback);
    }
    // DEBUG METHODS
    public void DebugNormalSave()
    {
        SaveNormalSave();
    }

    public void DebugResetNormalSaves()
    {
        ResetNormalSaves();
    }

    public void DebugLoadNormalSave()
    {
        LoadNormalSave();
    }

    #region unity calls

    private bool needUpdateOption;

    public Action OnNeedOptionsUpdate;

    #endregion
}
