using System;
using UnityEngine;

/// <summary>
/// Class to hold the information about buyable items
/// uniquename : UniqueNameItem
/// cost : for buyables ScriptableObject
/// </summary>

[Serializable]
public class BuyableData
{
    public string UniqueName; //name of the scriptable object
    /// <summary>
    /// Cost on the scriptable object takes precedence; this value is informational.
    /// </summary>
    public int cost;          //Can be forgetten. do not override the cost code side
}

/// <summary>
/// Directory that hold Buyables data lists
/// </summary>
[Serializable]
public class BuyableDataDirectory
{
    public string Name;
    public BuyableData[] buyables;
}


/// <summary>
/// Class that hold "Buyable" information in the project
/// </summary>
[CreateAssetMenu(menuName = "Magic/SaveData/Create BuyableList", order = 1000)]
public class BuyableList : SingletonScriptableObject<BuyableList>
{
    public BuyableDataDirectory[] AllBuyableData;

    public BuyableData GetBuyable(string name)
    {
        foreach (BuyableDataDirectory directory in AllBuyableData)
        {
            foreach (BuyableData buyable in directory.buyables)
            {
                if (buyable.UniqueName == name)
                {
                    return buyable;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Builds names like "Skin_SH_03" for characterIndex 1, skinIndex 3. An index outside 0 to 3
    /// gives no prefix, e.g. "Skin_07"; skins above 99 print all digits.
    /// </summary>
    public static string GetBuyableSkinName(int characterIndex, int skinIndex)
    {
        string name = "Skin_";
        switch (characterIndex)
        {
            case (0):
                name += "MK_"; break;
            case (1):
                name += "SH_"; break;
            case (2):
                name += "KH_"; break;
            case (3):
                name += "SM_"; break;
        }
        name += (skinIndex).ToString("00");
        return name;
    }
}
