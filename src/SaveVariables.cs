/*
 * Defines the serializable save payloads: option settings with a version hook for older data, a
 * system save holding options, achievement records and cloud-save time, and a per-achievement
 * record list with done and sent flags. Achievement records are matched by unique name. SetDone
 * and SetSent reuse an existing record or add one and can call SaveManager.SaveNormalSave, which
 * Reset always calls.
 */
using Magic.Helpers;
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// #########################################################
//
// ALL SAVED VARIABLES
//
// In the AllSavedVariables file you will find all the values we want to save/load and their default values.
// This file plus the AllSavedData should be the only ones to change in most cases
//
//              TABLE OF CONTENT
// 1. Context Variables
// 2. Level Variables
// 999. Asset File
//
// #########################################################


// #########################################################
// Section 1. Context Variables- CONTEXT SAVED VARIABLES
//
// Here are the value that are not linked to a level.
// They are only text or number, either int, float, long and their default values
// 
//
// #########################################################

#region Basic Saved Class

[Serializable]
public class BasicOption
{
    /// <summary>
    /// Written into version by OnSerializingMethod; a loaded value of 0 makes OnDeserializedMethod
    /// reset voiceVolume.
    /// </summary>
    public const float CURRENT_VERSION = 1.0f;
    public float version;

    public float exposureLevel = 0f;
    public int resolutionW;
    public int resolutionH;
    public bool fullScreen = true;
    /// <summary>
    /// The constructor runs after these initializers, so a new object ends with vSync false despite
    /// this value; generalVolume is not set there and keeps 1.
    /// </summary>
    public bool vSync = true;
	
	public float generalVolume = 1f;
    public float musicVolume = 1f;
    public float SFXVolume = 1f;
    public float voiceVolume = 1f;

    private string audioLanguage;
    /// <summary>
    /// Only the empty string and a single space read back as English; null is returned unchanged.
    /// </summary>
    public string AudioLanguage
	{
		get
		{
            if (audioLanguage == "" || audioLanguage == " ")
			{
                return "English";
			}
            return audioLanguage;
		}

		set
		{
            audioLanguage = value;
		}
	}

    public string textLanguage;

    //Rewired
    public List<(ControllerType, string)> bindings;
    public List<string> playerControllerID;

    public bool vibration;


    /// <summary>
    /// Resolution comes from Screen at the moment of construction, so a new option set matches the
    /// current window; textLanguage starts as a single space.
    /// </summary>
    public BasicOption()
    {
        resolutionW = Screen.width;
        resolutionH = Screen.height;
        fullScreen = true;
        exposureLevel = 0;
        vSync = false;
        musicVolume = 1f;
        SFXVolume = 1f;
        voiceVolume = 1f;
        AudioLanguage = "English";
        textLanguage = " ";
        vibration = true;
    }

    [System.Runtime.Serialization.OnSerializing]
    internal void OnSerializingMethod(System.Runtime.Serialization.StreamingContext context)
    {
        version = CURRENT_VERSION;
    }

    /// <summary>
    /// A stored version of 0 resets voiceVolume to 1, e.g. data read with version 0 and voiceVolume
    /// 0.4 loads with 1; every loaded object is then restamped with the current version.
    /// </summary>
    [System.Runtime.Serialization.OnDeserialized]
    internal void OnDeserializedMethod(System.Runtime.Serialization.StreamingContext context)
    {
        if (version == 0f)
        {
            voiceVolume = 1f;
        }
        version = CURRENT_VERSION;
    }
}
#endregion

#region Save Save System class

// #########################################################
//
// SYSTEM SAVEDATA : SAVE_DATA
//
// #########################################################

/// <summary>
/// Save data containing informations about the system (fullscreen or windowed, volume...)
/// </summary>
[Serializable]
public class SystemSaveData : IGameSaveData
{
    public const int version = 0;

    /// <summary>
    /// Local time from DateTime.Now, set by SetCloudSaveTime.
    /// </summary>
    public DateTime timeOfCloudSave;

    AchievementSaveData achievementSaveData;
    BasicOption optionSaveData;

    public SystemSaveData()
    {
        achievementSaveData = new AchievementSaveData();
    }

    /// <summary>
    /// Creates an empty record list on demand when the field is null, so callers never receive
    /// null.
    /// </summary>
    public AchievementSaveData AchievementData
    {
        get
        {
            if (achievementSaveData == null)
            {
                achievementSaveData = new AchievementSaveData();
            }
            return achievementSaveData;
        }
    }

    /// <summary>
    /// Same lazy creation; a BasicOption built here takes its resolution from the screen at first
    /// access.
    /// </summary>
    public BasicOption GetOptionData
    {
        get
        {
            if(optionSaveData == null)
            {
                optionSaveData = new BasicOption();
            }
            return optionSaveData;
        }
    }

    /// <summary>
    /// Null input keeps the current data; any other object must be an AchievementSaveData or the
    /// cast throws.
    /// </summary>
    public void LoadAchievementSaveData(object data)
    {
        if (data != null)
        {
            achievementSaveData = (AchievementSaveData)data;
        }
    }

    public int GetDataVersion
    {
        get
        {
            return version;
        }
    }

    public DateTime GetCloudSaveTime()
    {
        return timeOfCloudSave;
    }

    public void SetCloudSaveTime()
    {
        timeOfCloudSave = DateTime.Now;
    }
}

#endregion

#region Save Achievement class
// #########################################################
//
// ACHIEVEMENT SAVE DATA
//
// #########################################################

/// <summary>
/// Save Data concerning the achievement. This is not related to the achievement itself
/// </summary>
[Serializable]
public class AchievementSaveData
{
    /// <summary>
    /// One record per achievement name: activated means unlocked in the save, sent means the
    /// platform confirmed it.
    /// </summary>
    [Serializable]
    public class AchievementActivated
    {
        public bool activated;
        public bool sent;
        public string achievementName;
    }
    public List<AchievementActivated> achievementsActivated = new List<AchievementActivated>();

    public AchievementSaveData()
    {
        achievementsActivated = new List<AchievementActivated>();
    }

    /// <summary>
    /// Scans all records with the matching name and returns true if any has activated set; a null
    /// achievement gives false.
    /// </summary>
    public bool IsDone(AchievementData achievement)
    {
        bool doneBool = false;
        if (achievement != null)
        {
            for (int i = 0; i < achievementsActivated.Count; i++)
            {
                if (achievementsActivated[i].achievementName == achievement.uniqueName)
                {
                    if (achievementsActivated[i].activated == true)
                    {
                        doneBool = true;
                        break;
                    }
                }
            }
        }
        return doneBool;
    }

    public bool IsSent(AchievementData achievement)
    {
        bool sentBool = false;
        if (achievement != null)
        {
            for (int i = 0; i < achievementsActivated.Count; i++)
            {
                if (achievementsActivated[i].achievementName == achievement.uniqueName)
                {
                    if (achievementsActivated[i].sent == true)
                    {
                        sentBool = true;
                        break;
                    }
                }
            }
        }
        return sentBool;
    }

    /// <summary>
    /// Does nothing when the achievement is null or already done, so hardSaveAfter only saves when
    /// a flag actually changed.
    /// </summary>
    public void SetDone(AchievementData achievement, bool hardSaveAfter = false)
    {
        if (!IsDone(achievement) && achievement != null)
        {
            // Reuses the first record with this name, e.g. one left by Reset with both flags
            // false, instead of adding a second.
            var find = achievementsActivated.Where(act => { return act != null && act.achievementName == achievement.uniqueName; }).FirstOrDefault();
            if (find != null)
            {
                find.activated = true;
            }
            else
            {
                achievementsActivated.Add(new AchievementActivated
                {
                    activated = true,
                    achievementName = achievement.uniqueName
                });
            }
                
            if (hardSaveAfter)
            {
                SaveManager.SaveNormalSave();
            }
        }
    }

    /// <summary>
    /// A new record created here is marked activated as well as sent, while an existing record only
    /// gains the sent flag.
    /// </summary>
    public void SetSent(AchievementData achievement, bool hardSaveAfter = false)
    {
        if (!IsSent(achievement) && achievement != null)
        {
            var find = achievementsActivated.Where(act => { return act != null && act.achievementName == achievement.uniqueName; }).FirstOrDefault();
            if (find != null)
            {
                find.sent = true;
            }
            else
            {
                Debug.Log("Set sent for achievement : " + achievement.uniqueName);
                achievementsActivated.Add(new AchievementActivated
                {
                    activated = true,
                    achievementName = achievement.uniqueName,
                    sent = true
                });
            }

            if (hardSaveAfter)
            {
                SaveManager.SaveNormalSave();
            }
        }
    }

    /// <summary>
    /// Clears both flags or adds a cleared record, then always calls SaveManager.SaveNormalSave,
    /// unlike SetDone and SetSent; a null achievement does nothing.
    /// </summary>
    public void Reset(AchievementData achievement)
    {
        if (achievement != null)
        {
            var find = achievementsActivated.Where(act => { return act != null && act.achievementName == achievement.uniqueName; }).FirstOrDefault();
            if (find != null)
            {
                find.sent = false;
                find.activated = false;
            }
            else
            {
                Debug.Log("Set sent for achievement : " + achievement.uniqueName);
                achievementsActivated.Add(new AchievementActivated
                {
                    activated = false,
                    achievementName = achievement.uniqueName,
                    sent = false
                });
            }
            SaveManager.SaveNormalSave();
        }
    }
}
#endregion
