/*
 * Stores saves as JSON files under the app's persistent data folder, using Unity's JsonUtility.
 * Loading parses a whole SaveDataContainer, hands it to SaveManager and reports the result through
 * the AccessToken status. Every file coroutine does all its work before its first yield. Init
 * calls its callback at once, and the sign-in and suspend hooks do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Magic.Helpers;
using UnityEngine;

public class JsonSaver : SaverBase
{
  public CloudSaverBase cloudSaver;
  
	void Start()
	{
		Debug.Log("!!!! ANDROID SAVE");
	}

	public override bool IsCloudSaveEnabled()
	{
		return false;
	}

	public override string RootSavePath => Application.persistentDataPath;

	public override bool SaverInitComplet => true;

	public override CloudSaverBase CloudSaver => cloudSaver;

	public override void BeginSuspendState()
	{
	}

	public override IEnumerator DeleteSaveFile(string filePath)
	{
		// A missing file is no error here; the coroutine still ends normally.
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}
		yield return null;
	}

	public override void Init(Action callback)
	{
		callback.Invoke();
	}

	public override IEnumerator LoadFromFile(string filePath, AccessToken accessStatus)
	{
		try
		{
			SaveManager.SetSaveDataContainer(JsonUtility.FromJson<SaveDataContainer>(File.ReadAllText(filePath)));
			accessStatus.status = AccessStatus.Done;
		}
		catch (Exception ex)
		{
			// A missing file, unreadable JSON or a throwing SaveManager call all end here as
			// Failed, and no container is set when parsing throws.
			Debug.LogException(ex);
			accessStatus.status = AccessStatus.Failed;
		}
		yield return null;
	}

	public override void OnUserSignIn()
	{
	}

	public override void OnUserSignOut()
	{
	}

	public override void ResumeSuspendState()
	{
	}

	public override bool SaveFileExists(string filePath)
	{
		return File.Exists(filePath);
	}

	public override IEnumerator SaveToFile(string filePath, object data, bool saveToCloud)
	{
		string text = JsonUtility.ToJson(data, true);
		File.WriteAllText(filePath, text);
		if (saveToCloud && IsCloudSaveEnabled())
		{
			cloudSaver.SaveToCloud(SaveManager.GetAllSavedData().GetSaveDataContainer);
		}
		yield return null;
	}
	public override void CreateTempFlag(string filepath)
	{
		// File.Create empties an existing file, and disposing the stream at once leaves only an
		// empty marker file with no handle held open.
		File.Create(filepath).Dispose();
	}
}
