/*
 * Abstract platform hook for achievements, with init and unlock results passed to bool callbacks.
 */
using System;
using UnityEngine;

public abstract class AchievementCheckerBase : MonoBehaviour
{
    public abstract void Init(Action<bool> initCallback);
    public abstract void Unlock(AchievementData achievement, Action<bool> unlockedCallback);
    public abstract void SendProgression(AchievementData _achievement);
}
