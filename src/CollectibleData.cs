using System;
using System.Collections.Generic;

// #########################################################
//
// COLLECTIBLE DATA
// Those are the basic classes to create the collectibles data with id,
// how many there is and the associated map
//
// #########################################################

[Serializable]
public class CollectibleData
{
    /// <summary>
    /// Each CollectibleGroup is matched by this type, so there should be one group per type.
    /// </summary>
    [Serializable] public enum CollectibleType
    {
        Coin,
        Scroll
    }

    [Serializable]
    public enum SizeInfo
    {
        None,
        Small,
        Large
    }

    public string associatedMap;
    /// <summary>
    /// Matched by GetCollectible within a map; duplicates return only the first.
    /// </summary>
    public int collectibleIndex;
    public CollectibleType type;
    public SizeInfo size;
}

// ########################

/// <summary>
/// Directory that hold Collectible data
/// </summary>
[Serializable]
public class CollectibleDataDirectory
{
    public string Name;

    //csharpcheck ignore uninitialized fields 
    [UnityEngine.Space]
    public List<CollectibleGroup> subDirectories = new List<CollectibleGroup>();
}

// #########################

[Serializable]
public class CollectibleGroup
{
    public string Name;
    public CollectibleData.CollectibleType type;
    //csharpcheck ignore uninitialized fields 
    public List<CollectibleMapGroup> collectibleMapGroup = new List<CollectibleMapGroup>();
}

[Serializable]
public class CollectibleMapGroup
{
    public string Name;
    //csharpcheck ignore uninitialized fields 
    public List<CollectibleData> collectibleGroup = new List<CollectibleData>();
}
