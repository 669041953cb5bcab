/*
 * Checks the editor platform from the game's side: the user manager built from the user settings,
 * achievement checks and unlocks, and calls to the leaderboard and the sharer. Each test starts a
 * fresh scene with Scene.Start and asserts on Scene.Records and the singletons. Where log output
 * matters, the action is wrapped in Scene.Console and the returned text is compared. Level(n) and
 * Record(n) are shortcuts for the nth achievement and its state.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlatformTests
{
    /// <summary>
    /// Levels are 1-based and the achievement list is 0-based, so Level(1) is
    /// Scene.Achievements[0].
    /// </summary>
    static AchievementData Level(int level) => Scene.Achievements[level - 1];

    /// <summary>
    /// Returns the (done, sent) pair for one level's achievement record, which the assertions
    /// compare as a tuple.
    /// </summary>
    static (bool done, bool sent) Record(int level) => (Scene.Records.IsDone(Level(level)), Scene.Records.IsSent(Level(level)));

    [Fact]
    public void TheEditorUserIsLoggedInWithTheUserManagerVarSettingsAndGetsItsEvents()
    {
        Scene.Start();

        MagicUserManagerBase user = MagicUserManager.CurrentUserManager;
        int suspended = 0, resumed = 0;
        user.suspendEvent += () => suspended++;
        user.resumeEvent += () => resumed++;
        // Each event is raised once by hand, so each counter is expected to end at exactly 1.
        user.OnSuspendingEvent();
        user.OnResumeEvent();

        Assert.IsType<UserManagerEditor>(user);
        Assert.True(user.UserIsLogged() && user.SaveEnable && user.NetworkAvailable);
        // The editor user has no real identity, so these are the defaults: zero ids and
        // placeholder strings.
        Assert.Equal((0, 0ul, "No String Id", "No Nickname"), (user.UserIdInt, user.UserIdLong, user.UserIdString, user.PlayerNickname));
        // These are expected to match the user settings that Scene.Start supplies.
        Assert.Equal((42u, "scid"), (user.titleID, user.serviceConfigurationID));
        Assert.True(MagicUserManager.IsGOG);
        Assert.Equal((1, 1), (suspended, resumed));
    }

    [Fact]
    public void WithoutTheUserManagerVarTheDefaultsStayAndTheErrorIsLogged()
    {
        // Without the user settings, the start is expected to log an error and still produce a
        // logged-in user.
        string console = Scene.Console(() => Scene.Start<PlatformManagerEditor>(withUserVar: false));

        MagicUserManagerBase user = MagicUserManager.CurrentUserManager;

        Assert.Contains("NO USER MANAGER VAR", console);
        Assert.Equal((0u, ""), (user.titleID, user.serviceConfigurationID));
        Assert.False(MagicUserManager.IsGOG);
        Assert.True(user.UserIsLogged());
    }

    [Fact]
    public void AtStartADoneButUnsentAchievementIsSentAgain()
    {
        Scene.Start();
        // This marks the achievement done without sending it, then saves that state, so the file
        // holds a done but unsent record.
        Scene.Records.SetDone(Level(1));
        SaveManager.SaveNormalSave();
        Scene.Frames(10);
        Assert.Equal((true, false), Record(1));

        // Restarting with the same folder reloads that record, and two frames are enough for the
        // unsent achievement to be sent.
        Scene.Start(Application.persistentDataPath);
        Scene.Frames(2);

        Assert.Equal((true, true), Record(1));
    }

    [Fact]
    public void AchievementsAreCheckedByDataNameLevelIdAndEndOfLevel()
    {
        Scene.Start();
        AchievementManager achievements = AchievementManager.singleton;

        SceneManager.LoadScene("Level1");
        achievements.CheckAchievement(Level(1));
        // This checks Level(2) while Level1 is the active scene; the loop below still expects it
        // to be both done and sent.
        achievements.CheckAchievement(Level(2));
        SceneManager.LoadScene("Level2");
        achievements.CheckAchievement("Level2Done");
        SceneManager.LoadScene("Level3");
        achievements.CheckAchievement(3u);
        SceneManager.LoadScene("Level4");
        achievements.CheckEndLevelAchievement(new List<uint> { 4 });

        for (int level = 1; level <= 4; level++)
        {
            Assert.Equal((true, true), Record(level));
        }
    }

    [Fact]
    public void SentUnknownAndDisabledChecksChangeNothing()
    {
        Scene.Start();
        AchievementManager achievements = AchievementManager.singleton;
        SceneManager.LoadScene("Level1");
        achievements.CheckAchievement(Level(1));

        // Repeating an unlock, an unknown name and an unknown id should each only log, so
        // afterwards one record exists.
        string console = Scene.Console(() =>
        {
            achievements.CheckAchievement(Level(1));
            achievements.CheckAchievement("Level9Done");
            achievements.CheckAchievement(9u);
        });
        Assert.Contains("Level1Done is unlocked on platform", console);
        Assert.Contains("Could not find achievement Level9Done", console);
        Assert.Contains("Magic Id : 9 not contained", console);
        Assert.Single(Scene.Records.achievementsActivated);

        // Once a handler returns true, both the id check and the level-end check are expected to
        // leave level 2 untouched.
        achievements.disableAchievement += () => true;
        SceneManager.LoadScene("Level2");
        achievements.CheckAchievement(2u);
        achievements.CheckEndLevelAchievement(new List<uint> { 2 });
        Assert.Equal((false, false), Record(2));
    }

    [Fact]
    public void UnlockRecordsAndSendsAndSavesAtOnceWhenForced()
    {
        GameSaveManager saveManager = Scene.Start();
        int saves = 0;
        saveManager.OnSaveBegin += () => saves++;

        // A plain unlock records and sends without starting a save; forceSave starts exactly one.
        AchievementManager.singleton.Unlock(Level(2));
        Assert.Equal(((true, true), 0), (Record(2), saves));
        AchievementManager.singleton.Unlock(Level(3), forceSave: true);
        Assert.Equal(((true, true), 1), (Record(3), saves));
    }

    [Fact]
    public void LeaderboardCallsReachTheEditorLeaderboard()
    {
        Scene.Start();
        LeaderboardManager leaderboards = LeaderboardManager.singleton;

        string console = Scene.Console(() =>
        {
            leaderboards.OpenLeaderboardUI();
            leaderboards.OpenSpecificLeaderboardUI("Speedrun");
            leaderboards.SendTimeToLeaderboard(83.5f, "Speedrun");
        });

        // Each call should print exactly one line, so the split output must match these three
        // lines in order.
        Assert.Equal(new[] { "Leaderboard editor: open leaderboards", "Leaderboard editor: open leaderboard Speedrun", "Leaderboard editor: time 83.5 sent to leaderboard Speedrun" },
            console.Split('\n', System.StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void ShareCallsReachTheEditorSharerOnceStorageIsGranted()
    {
        Scene.Start();

        string console = Scene.Console(() =>
        {
            Scene.Share.ShareText("Level 1 done");
            Scene.Share.ShareFile("run.txt");
            Scene.Share.ShareToTwitter("shot.png");
            Scene.Share.TakeScreenShotAndShare();
        });

        // The sharer is expected to request storage write permission, which is granted as soon as
        // it is asked for.
        Assert.True(UnityEngine.Android.Permission.HasUserAuthorizedPermission(UnityEngine.Android.Permission.ExternalStorageWrite));
        Assert.Equal(new[] { "Sharer editor: share text Level 1 done", "Sharer editor: share file run.txt", "Sharer editor: share to Twitter shot.png", "Sharer editor: share a screenshot" },
            console.Split('\n', System.StringSplitOptions.RemoveEmptyEntries));
    }
}
