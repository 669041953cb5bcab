using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Completes when the level just finished, the active scene, is LevelFinish.
/// </summary>
public class LevelsDoneAchievement : Achievement
{	
    public string   LevelFinish;

    public override bool CheckIsCompleted()
    {
        return SceneManager.GetActiveScene().name == LevelFinish;
    }
}
