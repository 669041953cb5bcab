/*
 * Asset type that AchievementManager loads from Resources to map numeric achievement ids to
 * achievement names.
 */
using Magic.Helpers;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AchievementNameList", menuName = "Magic/AchievementNameList", order = 51)]
public class EditorAchievementName : ScriptableObject
{
    [Tooltip("Link achievement to a unique id ")]
    public List<SimplifiedAchievementName> achievementNameList;   //needed for achievement
}

[System.Serializable]
public class SimplifiedAchievementName
{
    [Tooltip("Set achievement id, use to check achievement unlock")]
    public uint magicAchievementId;
    /// <summary>
    /// Must equal a uniqueName in the achievement list, since checks by id look the achievement up
    /// through this name.
    /// </summary>
    [Tooltip("achievement name set in achievementList ")]
    public string achievementName = "";
}
