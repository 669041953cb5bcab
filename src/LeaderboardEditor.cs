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
    }

    public override void OpenSpecificLeaderboardUI(string leaderboardID)
    {
    }
    //*** Send Time to Leaderboard ***
    public override void SendTimeToLeaderboard(float time, string leaderboardID)
    {
	}
}
