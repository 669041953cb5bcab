using Magic.Helpers;
using UnityEngine;

/// <summary>
/// Class to hold the information about collectibles (number, type, map)
/// </summary>

[HelpURL("http://docs.example/w/page/118190604/HOW%20TO%20-%20Collectibles")]
[CreateAssetMenu(menuName = "Magic/SaveData/CollectibleList", order = 1000)]
public class CollectibleList : SingletonScriptableObject<CollectibleList>
{
    #region Singleton
    void Awake()
    {
    }
    #endregion

    public CollectibleDataDirectory AllCollectibleData;

    public void OnValidate()
    {
    }

    //Get the information about a collectible using the map name, index and type of collectible
    public CollectibleData GetCollectible(string mapName, int index, CollectibleData.CollectibleType type)
    {
        var typeTab = AllCollectibleData.subDirectories.Find(t => { return t.type == type; });

        if (typeTab == null)
        {
            return null;
        }

        var map = typeTab.collectibleMapGroup.Find(m => { return m.Name == mapName; });
        if(map == null)
        {
            return null;
        }
        return map.collectibleGroup.Find(c => { return c.collectibleIndex == index; });
    }

    /// <summary>
    /// Matches on the group name, not its type.
    /// </summary>
    public CollectibleGroup GetDirectory(string name)
    {
        foreach (CollectibleGroup sub in AllCollectibleData.subDirectories)
        {
            if (sub.Name == name)
            {
                return sub;
            }
        }
        return null;
    }

    //Set additional info for end of level summary screen
    public bool SetCollectibleAdditionalInfo(string mapName, int index, CollectibleData.CollectibleType type, CollectibleData.SizeInfo sizeInfo)
    {
        var collectible = GetCollectible(mapName, index, type);

        if (collectible != null)
        {
            collectible.size = sizeInfo;
            return true;
        }

        return false;
    }
}
