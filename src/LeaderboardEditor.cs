using UnityEngine;


/// <summary>
/// Implement all leaderboard functions that will called the plugin.
/// </summary>
public class LeaderboardEditor : LeaderboardBase
{
	public void Start()
	{
        Debug.Log("!!!! LEADERBOARD EDITOR");

    }

    public override void OpenLeaderboardUI()
    {
        Debug.Log("Leaderboard editor: open leaderboards");
    }

    public override void OpenSpecificLeaderboardUI(string leaderboardID)
    {
        Debug.Log("Leaderboard editor: open leaderboard " + leaderboardID);
    }
    //*** Send Time to Leaderboard ***
    public override void SendTimeToLeaderboard(float time, string leaderboardID)
    {
        Debug.Log("Leaderboard editor: time " + time + " sent to leaderboard " + leaderboardID);
	}
}
