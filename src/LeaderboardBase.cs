/*
 * Leaderboard hooks with empty defaults; subclasses override them to open UI or submit times.
 */
using UnityEngine;

public abstract class LeaderboardBase : MonoBehaviour
{
    public virtual void OpenLeaderboardUI() {    }
    public virtual void OpenSpecificLeaderboardUI(string leaderboardID) { }
    public virtual void SendTimeToLeaderboard(float time, string leaderboardID) { }
}
