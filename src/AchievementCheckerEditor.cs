using UnityEngine;
using System;

/// <summary>
/// Editor checker: Init never invokes initCallback, so AchievementManager never marks the checker
/// as ready and Unlock via the manager does nothing here.
/// </summary>
public class AchievementCheckerEditor : AchievementCheckerBase 
{
	bool _initOk;
	UserManagerEditor userManagerPC;
	
	public override void Init(Action<bool> initCallback)
	{
		_initOk = false;
		userManagerPC = MagicUserManager.CurrentUserManager as UserManagerEditor;
	}
	
	public override void Unlock(AchievementData achievement, Action<bool> unlockedCallback = null)
	{
	}
	
	public override void SendProgression(AchievementData _achievement)
	{

	}
}
