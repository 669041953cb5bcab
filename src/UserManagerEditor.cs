/*
 * Editor user manager: InitUserManager marks a user as logged in and clears achievementsInitOk
 * before the base init runs, while identity getters return fixed placeholders and saving and
 * network always report available.
 */
using UnityEngine;
public class UserManagerEditor : MagicUserManagerBase
{
    public bool achievementsInitOk;

    public override void InitUserManager()
    {
        Debug.Log("!!!! EDITOR USER MANAGER");

        achievementsInitOk = false;
        userLogged = true;
        
        base.InitUserManager();
    }

    private void Update()
    {
    }

    /// <summary>
    /// Within this class, this method is what sets achievementsInitOk back to true.
    /// </summary>
    void OnAchievementsUpdated()
    {
        achievementsInitOk = true;
    }

    public override void OnDisable()
    {
    }

    public override int UserIdInt
    {
        get { return 0; }
    }

    public override ulong UserIdLong
    {
        get { return 0; }
    }

    public override string UserIdString
    {
        get { return "No String Id"; }
    }
    public override string PlayerNickname
    {
        get { return "No Nickname"; }
    }

    public override bool SaveEnable
    {
        get { return true; }
    }
    public override bool NetworkAvailable
    {
        get { return true; }
    }
    public override Texture2D GetAvatar(ulong id)
    {
        return null;
    }
}
