/*
 * Forwards leaderboard calls to the LeaderboardBase assigned through the write-only Leaderboard
 * property and adds no logic of its own.
 */
using UnityEngine;
using static AchievementManager;

/// <summary>
/// Manage the leaderboards of the game.
/// </summary>
public class LeaderboardManager : SingletonNoEdit<LeaderboardManager>
{
    /// <summary>
    /// Write-only; every call below reads the field, so a leaderboard must be assigned before the
    /// first call.
    /// </summary>
    public LeaderboardBase Leaderboard { set => leaderboard = value; }

    LeaderboardBase leaderboard;

    public override void Awake()
    {
        base.Awake();
     }

    public void OpenLeaderboardUI()
    {
        leaderboard.OpenLeaderboardUI();
    }

        public void OpenSpecificLeaderboardUI(string leaderboardID)
    {
        leaderboard.OpenSpecificLeaderboardUI(leaderboardID);
    }

    public void SendTimeToLeaderboard(float time, string leaderboardID){
        leaderboard.SendTimeToLeaderboard(time, leaderboardID);
    }
}
