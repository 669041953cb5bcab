/*
 * Cloud save backend; SaveManager compares GetCloudSaveDate with GetDefaultCloudSaveDate to decide
 * whether a cloud copy counts.
 */
using System;
using UnityEngine;

public abstract class CloudSaverBase : MonoBehaviour
{
    public abstract void SaveToCloud(object data);
    public abstract bool LoadFromCloud(Action callback = null);
    public abstract DateTime GetCloudSaveDate();
    public abstract DateTime GetDefaultCloudSaveDate();
    public abstract bool CloudSaveExists();
}
