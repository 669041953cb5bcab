/*
 * Builds a name-keyed dictionary over the achievement entries in the asset's groups and answers
 * lookups by name, by group name, or as a flat list. The dictionary is built lazily: Awake and
 * GetAchievement call OnValidate only while it is null, but OnValidate itself always starts from
 * an empty dictionary. Building renames duplicate names inside the asset data, so lookups must use
 * the renamed keys.
 */
using Magic.Helpers;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List containing all the achievement of the project
/// </summary>
[CreateAssetMenu(menuName = "Magic/SaveData/AchievementList", order = 51)]
public class AchievementList : SingletonScriptableObject<AchievementList>
{
    public AchievementDataDirectory AllAchievementData;
    /// <summary>
    /// Filled only by OnValidate and null until then, which is what Awake and GetAchievement test
    /// for.
    /// </summary>
    private Dictionary<string, AchievementData> achievmentDictionary;

    public Dictionary<string, AchievementData> AchievementDictionary { get => achievmentDictionary; set => achievmentDictionary = value; }
    private void Awake()
    {
        if (achievmentDictionary == null)
        {
            OnValidate();
        }
    }

    public void OnValidate()
    {
        achievmentDictionary = new Dictionary<string, AchievementData>();
        if (AllAchievementData != null)
        {
            foreach (AchievementGroup directory in AllAchievementData.subDirectories)
            {
                GetAchievementDataInDirectoryRecursive(directory, ref achievmentDictionary);
            }
        }
    }

    /// <summary>
    /// Adds each entry of one group's list to the dictionary; a null group, null dictionary or null
    /// list adds nothing.
    /// </summary>
    void GetAchievementDataInDirectoryRecursive(AchievementGroup directory, ref Dictionary<string, AchievementData> achievementDictionary)
    {
        if (directory == null || achievementDictionary == null)
        {
            return;
        }

        if (directory.achievementGroup != null)
        {
            foreach (AchievementData achiv in directory.achievementGroup)
            {
                // A duplicate name is renamed in the asset data itself by appending "_copy" until
                // it is free, e.g. a second "Collect_20" becomes "Collect_20_copy" and a third
                // "Collect_20_copy_copy".
                while (achievementDictionary.ContainsKey(achiv.uniqueName))
                {
                    achiv.uniqueName += "_copy";
                }
                achievementDictionary.Add(achiv.uniqueName, achiv);
            }
        }
    }

    /// <summary>
    /// Walks the groups' lists directly instead of the dictionary, so it works before OnValidate
    /// has run; after OnValidate the entries carry their renamed names.
    /// </summary>
    public List<AchievementData> GetAllAchievements()
    {
        List<AchievementData> achievements = new List<AchievementData>();

        foreach (AchievementGroup subD in AllAchievementData.subDirectories)
        {
            foreach (AchievementData subKey in subD.achievementGroup)
            {
                achievements.AddUniqueList(subKey);
            }
        }

        return achievements;
    }

    public AchievementData GetAchievement(string name)
    {
        if (AchievementDictionary == null)
        {
            OnValidate();
        }

        AchievementData achiv = null;
        // TryGetValue leaves achiv null for an unknown name, so callers receive null rather than
        // an exception.
        AchievementDictionary.TryGetValue(name, out achiv);
        return achiv;
    }

    public AchievementGroup GetDirectory(string name)
    {
        // Returns the first group whose Name matches exactly, so a later group with the same name
        // is never returned here.
        foreach (AchievementGroup sub in AllAchievementData.subDirectories)
        {
            if (sub.Name == name)
            {
                return sub;
            }
        }
        return null;
    }
}
