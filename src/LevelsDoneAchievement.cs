using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Never completes on its own since CheckIsCompleted always returns false.
/// </summary>
public class LevelsDoneAchievement : Achievement
{	
    public string   LevelFinish;

    public override bool CheckIsCompleted()
    {
        return false;
    }
}
