using Magic.Helpers;
using UnityEngine;

/// <summary>
/// Editor platform: saves through a JsonSaver and hands the editor achievement checker and
/// leaderboard to their managers once those are awake.
/// </summary>
public class PlatformManagerEditor : PlatformManager
{
    public override void Awake()
    {
        base.Awake();
        MagicUtility.RunWhenTrue(this, () => AchievementManager.singleton.Checker = gameObject.AddComponent<AchievementCheckerEditor>(), () => AchievementManager.singleton);
        MagicUtility.RunWhenTrue(this, () => LeaderboardManager.singleton.Leaderboard = gameObject.AddComponent<LeaderboardEditor>(), () => LeaderboardManager.singleton);
    }

    public override SaverBase MakeSaver(GameObject holder)
    {
        return holder.AddComponent<JsonSaver>();
    }
}
