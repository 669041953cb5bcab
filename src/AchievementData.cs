using UnityEngine;
using System.Collections.Generic;
using System;

// #########################################################
//
// ACHIEVEMENT DATA
// Those are the basic classes to create an achievement in the RuntimeSaveSwitch. 
//
// ######################################################### 

[Serializable]
public class PerPlatformID
{
	/// <summary>
	/// Each field holds the id of this achievement on one platform; the ps4 id is numeric, the
	/// others are strings.
	/// </summary>
	public string steamID;
	public string uwpID; 
	public int ps4ID; 
	public string googlePlayID; 
	public string xboxID;
}

//Achievement data see how to create command to create
[Serializable]
public class AchievementData
{
    /// <summary>
    /// Key into AchievementList's dictionary and into the saved achievement records; renaming it
    /// orphans existing save entries.
    /// </summary>
    public string uniqueName;

	//ID share between platforms.
	//Line x steam x android x ps4
	
	//This line is the same in all platform. 
	//If you have no specific need is it preferable to set only the first id per line to have better support for achievement id through platform.
	//Exemple : 
	//			x "Collect_20" x "Collect_20" x "Collect_20"
	//			x x x "Collect_20_First_Map"
	//			x x x "Collect_20_First_Map_Easy_Mode"

	public PerPlatformID 		idPerPlatform;

    /// <summary>
    /// May be null; CheckAchievement then cannot evaluate completion and only relies on the save
    /// state.
    /// </summary>
    public Achievement achievement;
}

// ########################

//Achievement Directory data
[Serializable]
public class AchievementDataDirectory
{
    public string Name;

    /// <summary>
    /// Despite the name, these groups are flat: only one level is walked, with no nested
    /// directories.
    /// </summary>
    [Space]
    public List<AchievementGroup> subDirectories;
}

// #########################

[Serializable]
public class AchievementGroup
{
    public string Name;

    public List<AchievementData> achievementGroup;
}
