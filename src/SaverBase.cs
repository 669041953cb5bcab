/*
 * Storage backend that SaveManager drives: coroutines delete, write and read files,
 * SaverInitComplet gates saving, and CloudSaver holds an optional cloud backend. Read results come
 * back through an AccessToken whose status SaveManager checks for Done or Failed.
 */
using System;
using System.Collections;
using UnityEngine;

public enum AccessStatus
{
    Idle = 0,
    Processing = 1,
    Done = 2,
    Failed = 3
}
public class AccessToken
{
    public AccessStatus status;
}

public abstract class SaverBase : MonoBehaviour
{
    protected CloudSaverBase assignedCloudSaver;


    public abstract bool IsCloudSaveEnabled();

    public virtual CloudSaverBase CloudSaver
    {
        get => assignedCloudSaver;
        set => assignedCloudSaver = value;
    }

    public virtual string RootSavePath { get; }

    public virtual bool SaverInitComplet { get; }

    /// <summary>
    /// Calls back at once, so a saver with no async setup is ready in the same frame.
    /// </summary>
    public virtual void Init(Action callback)
    {
        callback();
    }

    public virtual void OnUserSignIn()
    {

    }

    public virtual void OnUserSignOut()
    {

    }

    public virtual void BeginSuspendState()
    {

    }

    public virtual void ResumeSuspendState()
    {
    }

    public abstract IEnumerator DeleteSaveFile(string filePath);
    public abstract IEnumerator SaveToFile(string filePath, object data, bool saveToCloud);
    /// <summary>
    /// Defaults to true, so SaveManager's temp recovery assumes both temp files exist unless a
    /// subclass checks them.
    /// </summary>
    public virtual bool SaveFileExists(string filePath)
    {
        return true;
    }

    public virtual void CreateTempFlag(string filepath)
    {

    }

    public abstract IEnumerator LoadFromFile(string filePath, AccessToken accessStatus);
}
