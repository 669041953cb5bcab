/*
 * Decides when achievements count as unlocked, records that in the system save data, and forwards
 * unlocks to a platform checker. Awake starts Init, which loads the achievement list and the
 * id-to-name table from Resources and waits frame by frame until other code assigns Checker. The
 * checker's init result is stored and, on success, a full status pass is tied to
 * SaveManager.InitDone. Checks arrive by data, name or numeric id and test, in order: already
 * sent, done but unsent, then the achievement's own completion test.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static AchievementManager;
using System;
using Magic.Helpers;


/// <summary>
/// Manage the achievements of the game. Check for the unlocked one and send it to platform specifiq interface
/// </summary>
public class AchievementManager : SingletonNoEdit<AchievementManager>
{
    /// <summary>
    /// Any subscriber returning true suppresses checks.
    /// </summary>
    public delegate bool AchievementManagerDisable();
    public delegate void AchievementUnlockedCallback(string achievementName);

    /// <summary>
    /// NeedAchievementDisable polls these subscribers before full, id-based and end-level checks;
    /// checks by data or by name do not poll them.
    /// </summary>
    public event AchievementManagerDisable disableAchievement;
    const string ACHIEVEMENT_NAME_LIST = "AchievementNameList";
	const string ACHIEVEMENTS_LIST = "AchievementList";
	/// <summary>
	/// Set from the checker's init result; Unlock refuses to act while it is false, but the
	/// CheckAchievement overloads only test that Checker is non-null.
	/// </summary>
	static bool achievementCheckOk = false;


	/// <summary>
	/// Set right after Checker.Init is called, not when its callback reports success, so it only
	/// means initialisation has been started once.
	/// </summary>
	public static bool InitDone { get; private set;}

    public AchievementCheckerBase Checker { get; set; }
	public static AchievementList AchievementList { get; set; }
    private float timeReference = 0f;

    private List<SimplifiedAchievementName> simplifiedAchievementNameList;

    public override void Awake()
    {
        base.Awake();
        StartCoroutine(Init());
	}
	
	/// <summary>
	/// Does its work only in play mode and only once per session; the reference time is reset on
	/// every run, even when initialisation is skipped.
	/// </summary>
	public IEnumerator Init()
	{
	    if(Application.isPlaying)
		{
		    if(InitDone == false )
		    {
				LoadAchievementList();
                LoadSimplifiedAchievementList();
                // Checker has a public setter and is assigned by other code; until then the
                // coroutine yields one frame at a time and nothing below runs.
                while (Checker == null)
		        {
			        yield return null;
		        }            
		    
		        Checker.Init(singleton.AchievementCheckerInitDone);
		    
		        InitDone = true;
		    }
		}
        singleton.timeReference = Time.realtimeSinceStartup;
        yield return null;
    }

    /// <summary>
    /// Receives the checker's init result; on failure it logs and leaves achievementCheckOk false,
    /// so Unlock does nothing.
    /// </summary>
    void AchievementCheckerInitDone(bool initOk)
    {
        if (initOk)
        {
            // wait the end of user init
            // Check all achievement on start because they can be updated since the last time played
            MagicUtility.RunWhenTrue(this, CheckAllAchievementsStatus, () => SaveManager.InitDone);
        }
        else
        {
            Debug.LogError("Achievement checker disabled");
        }

	    achievementCheckOk = initOk;
    }



    /// <summary>
    /// Linear search of the table loaded from Resources; returns the empty string when the table is
    /// empty or the id is absent, which CheckAchievement(uint) treats as not found.
    /// </summary>
    private string GetAchievementNameFromMagicId(uint magicAchievementId)
    {
        if (simplifiedAchievementNameList.Count > 0)
        {
            SimplifiedAchievementName entry = simplifiedAchievementNameList.Find(p => p.magicAchievementId == magicAchievementId);
            if (entry != null)
            {
                return entry.achievementName;
            }
        }
        return "";
    }

    /// <summary>
    /// Same sent/done test as CheckAchievement, but true only when the platform already has it; a
    /// done-but-unsent entry is resent and reported false, since the result arrives later through
    /// the callback.
    /// </summary>
    bool CheckAchievementSendToPlatform(AchievementData achievementData, AchievementSaveData achievementSaveData)
	{
        bool unlocked = false;
        if (achievementData != null)
        {
            string uniqueName = achievementData.uniqueName;

            if (achievementSaveData.IsSent(achievementData))
            {
                Debug.Log("Achievement " + uniqueName + " is unlocked on platform");

                unlocked = true;
            }
            else if (achievementSaveData.IsDone(achievementData))
            {
                Debug.Log("Achievement " + uniqueName + " is unlocked on save but not on platform. Sending to platform.");

                Checker.Unlock(achievementData, AchievementUnlocked(achievementSaveData, achievementData));

                unlocked = false;
            }
        }

        return unlocked;
    }

    bool NeedAchievementDisable()
    {
        // Each subscriber is invoked separately, because invoking the multicast delegate directly
        // returns only the last subscriber's result; Array.Exists stops at the first true.
        return disableAchievement != null ? Array.Exists(disableAchievement.GetInvocationList(), disable => ((AchievementManagerDisable)disable)()) : false;
    }

    public void CheckAllAchievementsStatus()
    {
        if (NeedAchievementDisable())
            return;

        List<AchievementData> listOfAchievements = AchievementList.Instance.GetAllAchievements();
        AchievementSaveData save = SaveManager.GetSystemSavedData().AchievementData;

        foreach (AchievementData achievement in listOfAchievements)
        {
            CheckAchievement(achievement);
        }
    }

    public void CheckAchievement(AchievementData achievementData)
    {
        if (Checker != null)
        {
            AchievementSaveData achievementSaveData = SaveManager.GetSystemSavedData().AchievementData;

            // The branches are exclusive and ordered: a sent entry stops everything, a done entry
            // is only resent, and the completion test runs only for entries not yet done in the
            // save.
            if (achievementData != null)
            {
                string uniqueName = achievementData.uniqueName;

                // Check if unlocked on save or if unlocked on platform is done
                // check on save because a lot of platform update achievements data AFTER the init and our test can be called during the init
                if (achievementSaveData.IsSent(achievementData))
                {
                    Debug.Log("Achievement " + uniqueName + " is unlocked on platform");
                    return;
                }
                else if (achievementSaveData.IsDone(achievementData))
                {
                    Debug.Log("Achievement " + uniqueName + " is unlocked on save but not on platform. Sending to platform.");
                    Checker.Unlock(achievementData, AchievementUnlocked(achievementSaveData, achievementData));
                    return;
                }

                // check if achievement unlocked
                else if (achievementData.achievement != null
                && !achievementData.achievement.AchievementComplete && achievementData.achievement.CheckIsCompleted())
                {
                    // Add to save
                    achievementSaveData.SetDone(achievementData,false);

                    Debug.Log("Achievement " + uniqueName + " should be unlocked");

                    // unlock on platform and save the result
                    Checker.Unlock(achievementData, AchievementUnlocked(achievementSaveData, achievementData));
                    return;
                }
            }
            else
            {

                Debug.LogError("Achievement " + achievementData + " NotFound");
            }
        }
        else
        {
            Debug.LogError("checker null or is not local client");
        }
    }

    public void CheckAchievement(string name)
    {
        AchievementData data = AchievementList.Instance.GetAchievement(name);
        if (data != null)
        {
            CheckAchievement(data);
        }
        else
        {
            MagicDebug.DebugLogError($"Could not find achievement {name}", null);
        }
    }

    public void CheckAchievement(uint magicAchievementId)
    {
        if (NeedAchievementDisable())
            return;

        string achievementName = GetAchievementNameFromMagicId(magicAchievementId);

        if (string.IsNullOrEmpty(achievementName))  
        {
            Debug.LogError("Magic Id : " + magicAchievementId + " not contained in simplified achievement List");
            return;
        }

        CheckAchievement(achievementName);
    }

    /// <summary>
    /// True at most once per ten seconds of real time: with timeReference 0, a call at 12.5 s
    /// returns true and moves the reference to 12.5; a call at 20 s returns false.
    /// </summary>
    private bool NeedSendProgression()
    {
        float time = Time.realtimeSinceStartup;
        if (time - timeReference > 10)
        {
            timeReference = time;
            return true;
        }
        return false;
    }

    public void CheckEndLevelAchievement(List<uint> idAchievementLevelToCheck)
    {
        if (NeedAchievementDisable())
            return;

        if (Checker == null)
            return;

        for (int i = 0; i < idAchievementLevelToCheck.Count; i++)
        {
            CheckAchievement(idAchievementLevelToCheck[i]);
        }
    }

    /// <summary>
    /// Only a true status marks the entry sent, so a failed send leaves it done but unsent and the
    /// next check of that achievement resends it.
    /// </summary>
    static Action<bool> AchievementUnlocked(AchievementSaveData achievementSaveData, AchievementData achievementData)
    {
        return (bool status) =>
         {
             if (status == true)
             {
                 achievementSaveData.SetSent(achievementData);
             }
         };
    }

    /// <summary>
    /// Needs a successful checker init, otherwise nothing is recorded at all; forceSave reaches
    /// SetDone, which hard-saves only when the entry was not already done.
    /// </summary>
    public void Unlock(AchievementData achievementData, bool forceSave = false)
    {
        if (singleton.Checker != null && achievementCheckOk == true)
        {
            AchievementSaveData achievementSaveData = SaveManager.GetSystemSavedData().AchievementData;
            achievementSaveData.SetDone(achievementData, forceSave);
            Checker.Unlock(achievementData, AchievementUnlocked(achievementSaveData, achievementData));
        }
    }

    static void LoadAchievementList()
    {
        // Unity's bool conversion treats a destroyed asset like null, so this loads again in
        // either case; Resources.Load yields null when nothing exists under that name.
        if (!AchievementList)
        {
            AchievementList = (AchievementList)Resources.Load(ACHIEVEMENTS_LIST);

            if (!AchievementList)
            {
                Debug.Log("Cannot find achievementList, check path");
            }
        }
    }

    void LoadSimplifiedAchievementList()
    {
        // The as-cast yields null when the asset is missing or of another type, leaving
        // simplifiedAchievementNameList unset.
        EditorAchievementName achievementNameList = Resources.Load(ACHIEVEMENT_NAME_LIST) as EditorAchievementName;

        if (achievementNameList)
        {
            simplifiedAchievementNameList = achievementNameList.achievementNameList;
        }
        else
        {
            Debug.Log("Cannot find achievement simplified List, check path");
        }
    }

    public List<AchievementData> GetAllAchievements()
    {
        if (AchievementList != null)
        {
            return AchievementList.GetAllAchievements();
        }
        return null;
    }
}
