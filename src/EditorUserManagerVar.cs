/*
 * Asset of per-platform settings that MagicUserManagerBase.InitUserManager loads from Resources by
 * the name UserManagerVar, which is the menu's default file name, and copies into its own fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UserManagerVar", menuName = "Magic/UserManagerVar" , order = 51)]
public class EditorUserManagerVar : ScriptableObject
{
    [Tooltip("Trophy service label can be found in trp document, need to be set to init trophy on PS4")]
    public int TrophyServiceLabel = -1;
    [Tooltip("Set PS4 age rating")]
    public int PS4AgeRating = 0;
    [Tooltip("Title ID can be found on dev center, use for trophy and save init on UWP platform")]
    public uint TitleID = 0;
    [Tooltip("Service configuration ID can be found on dev center. Use for trophy and cloud save on UWP platform")]
    public string ServiceConfigurationID = "";
    [Tooltip("Variable used to show that this is a GOG version of the project")]
    public bool isGOG = false;    
}
