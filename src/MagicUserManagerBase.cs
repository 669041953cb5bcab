/*
 * Base for a platform user manager: it keeps sign-in, init, network and avatar state for
 * subclasses to fill, and exposes suspend and resume as events. InitUserManager copies platform
 * settings from the EditorUserManagerVar asset named UserManagerVar in Resources and then creates
 * the MagicUser. SaveEnable combines the sign-in and init flags.
 */
using Magic.Helpers;
using UnityEngine;

public abstract class MagicUserManagerBase : MonoBehaviour
{
	public delegate void OnSuspendEvent();
	public delegate void DynamiqueResolutionChange();
	public delegate void InitialUserSwitchController();
	public delegate void ResumeEvent();

	public event InitialUserSwitchController initialUserswitch;
	public event DynamiqueResolutionChange dynamiqueResolutionChange;
	public event OnSuspendEvent suspendEvent;
	public event ResumeEvent resumeEvent;

    public uint steamGameID { get; set; }
	public uint titleID;
	public string serviceConfigurationID = "";

	protected bool networkAvailable = true;
	protected bool goldAvailable = true;

	protected bool userLogged;
	protected bool initEnd;

    protected int ps4AgeRating;
    protected int trophyServiceLabel;
    protected Texture2D userAvatar;
	const string userManagerEditorVar = "UserManagerVar";

	public MagicUser magicUser;
    
    #region Enable/disable
    /// <summary>
    /// Without the asset, the error is logged and the fields keep their defaults, such as a zero
    /// age rating; magicUser is created either way, and isGOG is not copied.
    /// </summary>
    public virtual void InitUserManager()
    {
		EditorUserManagerVar editorVar = Resources.Load(userManagerEditorVar) as EditorUserManagerVar;

		if (editorVar) // assign manually in editor
		{
			ps4AgeRating = editorVar.PS4AgeRating;
            trophyServiceLabel = editorVar.TrophyServiceLabel;
            titleID = editorVar.TitleID;
            serviceConfigurationID = editorVar.ServiceConfigurationID;
        }
		else
		{
			MagicDebug.DebugLogError("NO USER MANAGER VAR files, please create a manager var from create/magic/editorManagerVar in the resources folder");
		}

		magicUser = new MagicUser();
	}

	public virtual void DisplayControllerOrAccountPicker()
	{
	}
	public virtual void OnEnable()
	{

	}

	public virtual void OnDisable()
	{
	}

	/// <summary>
	/// Raises suspendEvent only when it has subscribers; OnResumeEvent does the same for
	/// resumeEvent.
	/// </summary>
	public virtual void OnSuspendingEvent()
	{
		suspendEvent?.Invoke();
	}

	public virtual void OnResumeEvent()
	{
		resumeEvent?.Invoke();
	}
	#endregion

	#region User getter
	public bool UserIsLogged()
	{
		return userLogged;
	}

	public virtual int UserIdInt { get; }
	public virtual ulong UserIdLong { get; }
	public virtual string UserIdString { get; }

	/// <summary>
	/// Nickname is used for chat, if nickname is not available, find ways to query account name.
	/// </summary>
	public virtual string PlayerNickname { get; }
	public virtual string OnlineUserId { get; }

    /// <summary>
    /// Ignores id and returns the single cached avatar, which stays null until a subclass sets it.
    /// </summary>
    public virtual Texture2D GetAvatar(ulong id)
    {
        return userAvatar;
    }

	/// <summary>
	/// True only once a user is logged in and initEnd is set, and only subclasses set either flag.
	/// </summary>
	public virtual bool SaveEnable
	{
		get
		{
			return userLogged && initEnd;
		}
	}

	public virtual bool NetworkAvailable
	{
		get
		{
			return networkAvailable;
		}
	}

    public bool GetGoldAvailable
    {
        get
        {
            return goldAvailable;
        }
    }

    #endregion

}
