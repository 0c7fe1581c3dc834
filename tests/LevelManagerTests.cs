/*
 * Xunit tests that set PlayerPrefs, load the scene as the start does and step it with
 * Program.Play. They then check the spawn pose, environment, enemies, start sound, mission result,
 * unlocked levels and ads through scene objects, PlayerPrefs and the captured console. Xunit
 * creates a new instance for each test.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// One class, so that the tests, which share PlayerPrefs and the console, run one at a time.
public class LevelManagerTests
{
    readonly StringWriter log = new StringWriter();

    public LevelManagerTests()
    {
        // PlayerPrefs is static, so values from an earlier test would otherwise carry over.
        PlayerPrefs.DeleteAll();
        // The stub's Debug.Log writes to the console, so level messages and ad requests end up in
        // log.
        Console.SetOut(log);
    }

    static LevelManager Started()
    {
        var level = Program.LoadScene();
        Engine.Load(level);
        return level;
    }

    [Theory, InlineData(0, 1), InlineData(3, 3)]
    public void LoadsChosenLevelAtItsSpawnPoint(int levelId, int level)
    {
        // A levelId of 0 leaves the key unset, so the first case expects the default, level 1, at
        // the origin with yaw 0.
        if (levelId > 0) PlayerPrefs.SetInt("LevelId", levelId);
        var manager = Started();
        var point = manager.playerPoints.GetChild(level - 1);
        Assert.Equal(point.position, manager.player.position);
        Assert.Equal(point.eulerAngles, manager.smoothMouseLook.originalRotation.eulerAngles);
    }

    [Theory, InlineData(1, true), InlineData(2, false)]
    public void PicksEnvironmentFromTable(int levelId, bool first)
    {
        PlayerPrefs.SetInt("LevelId", levelId);
        var manager = Started();
        Assert.Equal(first, manager._enivroment[0].activeSelf);
        Assert.Equal(!first, manager._enivroment[1].activeSelf);
    }

    [Fact]
    public void SpawnsOnlyChosenLevelsEnemies()
    {
        PlayerPrefs.SetInt("LevelId", 3);
        // headshotsCounter is static, and seeding it with 5 shows that loading resets it to 0.
        LevelManager.headshotsCounter = 5;
        var manager = Started();
        for (int l = 0; l < manager.transform.childCount; l++)
            for (int e = 0; e < manager.transform.GetChild(l).childCount; e++)
                Assert.Equal(l == 2, manager.transform.GetChild(l).GetChild(e).gameObject.activeSelf);
        Assert.Contains("Current Level is==3", log.ToString());
        Assert.Equal(0, LevelManager.headshotsCounter);
    }

    [Theory, InlineData(null, true), InlineData("Off", false)]
    public void PlaysStartSoundAfterDelayWhenOn(string sound, bool plays)
    {
        if (sound != null) PlayerPrefs.SetString("Sound", sound);
        var manager = Started();
        var audio = manager.GetComponent<AudioSource>();
        // After 14 frames (1.4 s) the sound is still silent. Two more frames take it to 1.6 s,
        // when it plays unless Sound is Off.
        Program.Play(manager, "0/3 1:59 100%", 14);
        Assert.False(audio.isPlaying);
        Program.Play(manager, "0/3 1:59 100%", 2);
        Assert.Equal(plays, audio.isPlaying);
    }

    [Theory, InlineData(3, 4), InlineData(2, 3)]
    public void CompletesMissionOnceAndUnlocksNextLevel(int levelId, int unlocked)
    {
        PlayerPrefs.SetInt("LevelId", levelId);
        PlayerPrefs.SetInt("UnlockedLevels", 3);
        var manager = Started();
        // With all targets hit there is no success by 1.1 s, and it shows by 1.4 s. Hiding it and
        // running 2 s more checks that it appears once.
        Program.Play(manager, "3/3 1:59 100%", 11);
        Assert.False(manager.missionSuccess.activeSelf);
        Program.Play(manager, "3/3 1:59 100%", 3);
        Assert.True(manager.missionSuccess.activeSelf);
        manager.missionSuccess.SetActive(false);
        Program.Play(manager, "3/3 1:59 100%", 20);
        Assert.False(manager.missionSuccess.activeSelf);
        // UnlockedLevels rises to 4 after level 3 but stays at 3 after level 2.
        Assert.Equal(unlocked, PlayerPrefs.GetInt("UnlockedLevels"));
        // After success, a time-out at zero health brings neither a failure nor an ad.
        Program.Play(manager, "3/3 0:00 0%", 20);
        Assert.False(manager.missionFail.activeSelf);
        Assert.DoesNotContain("Non-incentive ad", log.ToString());
    }

    /// <summary>
    /// Time 0:00 fails within one frame, even with every target hit. At 0% health with time left,
    /// the failure appears between 1.1 and 1.4 s.
    /// </summary>
    [Theory, InlineData("0/3 0:00 50%", 0, 1), InlineData("0/3 1:59 0%", 11, 3), InlineData("0/3 0:00 0%", 0, 1), InlineData("3/3 0:00 50%", 0, 1)]
    public void FailsMissionOnTimeOutOrHealthWithOneAd(string hud, int framesHidden, int framesToShow)
    {
        var manager = Started();
        Program.Play(manager, hud, framesHidden);
        Assert.False(manager.missionFail.activeSelf);
        Program.Play(manager, hud, framesToShow);
        Assert.True(manager.missionFail.activeSelf);
        Program.Play(manager, hud, 20);
        // Twenty more frames still leave exactly one ad request.
        Assert.Single(Regex.Matches(log.ToString(), "Non-incentive ad asked of unity"));
        Assert.False(manager.missionSuccess.activeSelf);
    }
}
