using UnityEngine;

/// <summary>
/// The position of the platform enum in the list have been done before release. do not change changes the enum values order, only append at the end of the list if you wish to add another platform.
/// For tooling purposes only.
/// </summary>
public enum CurrentPlatform
{
    PS4=0,
    UWP=1,
    SWITCH=2,
    STEAM=3,
    GOG=4,
    EPIC=5
}
