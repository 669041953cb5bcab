using UnityEngine;
using System;

/// <summary>
/// Editor checker: stands in for the platform's achievement service, so its init succeeds and
/// every unlock is reported as done.
/// </summary>
public class AchievementCheckerEditor : AchievementCheckerBase 
{
	bool _initOk;
	UserManagerEditor userManagerEditor;
	
	public override void Init(Action<bool> initCallback)
	{
		_initOk = true;
		userManagerEditor = MagicUserManager.CurrentUserManager as UserManagerEditor;
		initCallback(_initOk);
	}
	
	public override void Unlock(AchievementData achievement, Action<bool> unlockedCallback = null)
	{
		unlockedCallback?.Invoke(true);
	}
	
	public override void SendProgression(AchievementData _achievement)
	{

	}
}
