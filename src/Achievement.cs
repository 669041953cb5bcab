using UnityEngine;

/// <summary>
/// Base for one achievement asset; subclasses override CheckIsCompleted and GetProgression. The
/// completed flag is private, so only SetAchievementComplete and Reset change it.
/// </summary>
public class Achievement : ScriptableObject
{
    // ScriptableObject's name = achievement name.
    // achievement Description can overload virtual getAchievementDescription function
    // ++ Base On achievement
    public bool isOneShoot;
    public bool NeedProgression;

	/// <summary>
	/// Not serialized, so it starts false on every load; the persistent state lives in
	/// AchievementSaveData.
	/// </summary>
	private bool IsComplete = false;

	public virtual bool CheckIsCompleted()
	{
		return false;
	}
	
	// how to use getProgression : return (int)(totalMedalsCollected/totalMedals*100.0f);
	public virtual int GetProgression()
	{
		return 0;
	}
	
	// Accessor AchivementComplete
	public bool AchievementComplete
	{
		get { return IsComplete; }
	}
	
	public void Reset()
	{
		IsComplete = false;
	}
	
	public virtual void SetAchievementComplete()
	{
		IsComplete = true;
	}
}
