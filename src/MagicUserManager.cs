using Magic.Helpers;
using UnityEngine;

/// <summary>
/// This class is the entry point for all implementation related to Magic SDK.
/// The Magic SDK uses different SDKs depending on the plateform(steam, psn, xboxlive...).
/// This class will get the SDK (with respect to the plateform) and execute the generic calls on it
/// </summary>
public class MagicUserManager : SingletonNoEdit<MagicUserManager>
{
    #region Singleton && call Init
    /// <summary>
    /// Reading this triggers Init, which creates the manager GameObject on first access while
    /// playing.
    /// </summary>
    public static MagicUserManagerBase CurrentUserManager
    {
        get
        {
            Init();
            return singleton.currentUserManager;
        }
    }

    private static bool initDone = false;
    public MagicUserManagerBase UserManager { set => currentUserManager = value; }

    MagicUserManagerBase currentUserManager;

    private static bool isGOG = false;

    public static bool IsGOG { get => isGOG; }

    /// <summary>
    /// Outside play mode it returns without setting initDone, so the first call in play mode still
    /// initializes.
    /// </summary>
    public static void Init()
    {
        if (!Application.isPlaying)
            return;

        if (initDone == false)
        {
            initDone = true;

            GameObject userManagerInst = new GameObject("UserManager");
            userManagerInst.AddComponent<MagicUserManager>();
            singleton.UserManager = userManagerInst.AddComponent<UserManagerEditor>();
            DontDestroyOnLoad(userManagerInst);

            SetIsGOG();

            // force call to OnEnable because the new UserManager can put singleton instanciation in OnEnable
            singleton.currentUserManager.OnEnable();
            singleton.currentUserManager.InitUserManager();
        }
    }

    static void SetIsGOG()
    {
        // Without the resource asset the flag defaults to false.
        EditorUserManagerVar editorUserMgr = Resources.Load("UserManagerVar") as EditorUserManagerVar;
        if (editorUserMgr)
        {
            isGOG = editorUserMgr.isGOG;
        }
        else
        {
            isGOG = false;
        }
    }
    #endregion


    public void OnDisable()
    {
        if (currentUserManager != null)
        {
            currentUserManager.OnDisable();
        }
    }
}
