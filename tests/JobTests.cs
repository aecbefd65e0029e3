/*
 * Plays the example through its scenes, one test per job: each test sends commands with Game.Do,
 * advances time with Player.Run, then checks found objects, GameInfo state, saved PlayerPrefs keys
 * and the console lines "[scene] Name" and "X plays Clip". AssertInOrder checks scene order and
 * Count checks repeats, both over the output caught since the constructor. The last progress test
 * instead starts the built program twice in its own process and sends the same commands on
 * standard input.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md, played through the example's scenes as the program joins them.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void LoadingScreenCreatesThePanelOnceShowsTheLevelAndLoadsIt()
    {
        Game.Start();
        // After Run(1) the loading screen shows level 1 while its background is still part faded;
        // 0.6 more and level 1's gears exist.
        Player.Run(1);
        Assert.Equal("1", Get<Text>("LevelText").text);
        Assert.InRange(Get<Image>("BG").color.a, 0.1f, 0.99f);
        Player.Run(0.6f);
        Assert.NotNull(Find("PowerGear1"));

        // Level 0 leads to the Thanks scene, and after two scene changes the UI and AudioManager
        // clones still exist once each.
        Game.Do("type 0");
        Game.Do("click BtnRestart");
        Player.Run(0.1f);
        Assert.Equal("Thanks", Get<Text>("LevelText").text);
        Player.Run(1.5f);
        AssertInOrder("[scene] LoadLevel", "[scene] Level_1", "[scene] LoadLevel", "[scene] Thanks");
        Assert.Single(Player.Live(), obj => obj.name == "UI(Clone)");
        Assert.Single(Player.Live(), obj => obj.name == "AudioManager(Clone)");
    }

    [Fact]
    public void LevelStartHidesTheLevelTextRefreshesTheButtonsAndFadesTheBackgroundOut()
    {
        // At level 1 with nothing passed, the title and Restart show while Back and Next are
        // hidden; the background is mid-fade and gone 1.5 later.
        StartLevel();
        Assert.Null(Find("LevelText"));
        Assert.NotNull(Find("GameTitle"));
        Assert.Null(Find("BtnBack"));
        Assert.Null(Find("BtnNext"));
        Assert.NotNull(Find("BtnRestart"));
        Assert.Equal(GameInfo.GameState.Normal, GameInfo.nowGameState);
        Assert.InRange(Get<Image>("BG").color.a, 0.01f, 0.99f);
        Player.Run(1.5f);
        Assert.Null(Find("BG"));
    }

    [Fact]
    public void PowerGearClickPlaysItsClipsAndTurnsTheGearWhileTheStateIsNormal()
    {
        StartLevel();
        Game.Do("click PowerGear1");
        Game.Do("click PowerGear2");
        // After Run(1) PowerGear1 stands at 90 degrees and PowerGear2 at 270, a quarter turn the
        // other way.
        AssertInOrder("PowerGear1 plays GearPress", "PowerGear1 plays GearRelease");
        Player.Run(1);
        Assert.Equal(90, Find("PowerGear1").transform.eulerAngles.z, 1);
        Assert.Equal(270, Find("PowerGear2").transform.eulerAngles.z, 1);

        // A further click plays no second GearPress, and in the Fail state the gear stays at 90.
        Game.Do("click PowerGear1");
        Assert.Equal(1, Count("PowerGear1 plays GearPress"));
        GameInfo.ChangeGameState(GameInfo.GameState.Fail);
        Player.Run(1);
        Assert.Equal(90, Find("PowerGear1").transform.eulerAngles.z, 1);
    }

    [Fact]
    public void FreeGearsTurnAgainstTheirDriverAndWithTheMovingRackAndStopWithTheirDriver()
    {
        StartLevel();
        Game.Do("click PowerGear1");
        Player.Run(1);
        GearManager powerGear = Get<GearManager>("PowerGear1"), freeGear1 = Get<GearManager>("FreeGear1"), freeGear2 = Get<GearManager>("FreeGear2");
        // FreeGear1 turns against its driver, with a negative angle; FreeGear2 takes Rack1 as its
        // driver and turns with a positive angle.
        Assert.True(freeGear1.GetRotateFlag && freeGear1.GetRotateAngle < 0);
        Assert.Same(Find("Rack1"), freeGear2.freeGearPowerObj);
        Assert.True(freeGear2.GetRotateFlag && freeGear2.GetRotateAngle > 0);

        powerGear.ResetGear(false);
        Player.Run(0.1f);
        Assert.False(freeGear1.GetRotateFlag);
        Assert.False(freeGear2.GetRotateFlag);
        powerGear.ResetGear(true);
        Player.Run(0.1f);
        Assert.True(freeGear1.GetRotateFlag);
        // Moving the driver away stops FreeGear1; PowerGear2 placed beside it and clicked turns it
        // the positive way.
        powerGear.transform.position = new Vector3(-5.4f, -1, 0);
        Player.Run(0.1f);
        Assert.False(freeGear1.GetRotateFlag);
        Find("PowerGear2").transform.position = new Vector3(-6.5f, 2, 0);
        Game.Do("click PowerGear2");
        Player.Run(0.1f);
        Assert.True(freeGear1.GetRotateFlag && freeGear1.GetRotateAngle > 0);
        // Next to FreeGear1, FreeGear2 takes it as driver and is listed as its passive; moved
        // away, it stops and the list empties.
        freeGear2.transform.position = new Vector3(-5.4f, 0.9f, 0);
        Player.Run(0.1f);
        Assert.Same(freeGear1.gameObject, freeGear2.freeGearPowerObj);
        Assert.Contains(freeGear2.gameObject, freeGear1.passiveObjList);
        freeGear2.transform.position = new Vector3(-3, -0.5f, 0);
        Player.Run(0.1f);
        Assert.False(freeGear2.GetRotateFlag);
        Assert.Empty(freeGear1.passiveObjList);
    }

    [Fact]
    public void RacksSlideWithTheGearAndPlayTheirSounds()
    {
        StartLevel();
        Game.Do("click PowerGear1");
        Player.Run(1);
        RackManager rack1 = Get<RackManager>("Rack1");
        Assert.True(rack1.GetMoveFlag);
        Assert.Equal(-4.0f, rack1.transform.position.x, 1);
        Assert.True(Get<AudioSource>("RackMoveSound").isPlaying);
        Get<GearManager>("PowerGear1").ResetGear(false);
        Player.Run(0.1f);
        Assert.False(rack1.GetMoveFlag);
        Assert.False(Get<AudioSource>("RackMoveSound").isPlaying);

        // Rack2 carries RackMid with it to about x -5.5, both at the same x, and the switch sound
        // plays once.
        Game.Do("click PowerGear2");
        Player.Run(1);
        Assert.Equal(-5.5f, Find("RackMid").transform.position.x, 1);
        Assert.Equal(Find("RackMid").transform.position.x, Find("Rack2").transform.position.x);
        Assert.Equal(1, Count("MoveSwitch plays MoveSwitch"));
    }

    [Fact]
    public void CollidingRacksFailTheLevelZoomTheCameraAndReloadIt()
    {
        StartLevel();
        // After 3.1 the racks have collided: the state is Fail, three seconds go to the total time
        // but none to the best time.
        Game.Do("click PowerGear2");
        Player.Run(3.1f);
        Assert.Equal(GameInfo.GameState.Fail, GameInfo.nowGameState);
        Assert.Equal("00:00:03", GameInfo.GetPlayGameTotalTime());
        Assert.Equal("", GameInfo.GetPlayerPassAllLevelBestScore());
        Assert.Contains("WinOrFailSound plays Fail", output.ToString());
        // 2.5 later the camera has zoomed in, and 2.5 after that level 1 loads again with the
        // level value unchanged.
        Player.Run(2.5f);
        Assert.InRange(Get<Camera>("Main Camera").orthographicSize, 5.6f, 5.8f);
        Player.Run(2.5f);
        AssertInOrder("WinOrFailSound plays Fail", "[scene] LoadLevel", "[scene] Level_1");
        Assert.Equal(1, GameInfo.levelValue);
    }

    [Fact]
    public void KeyOnTheTargetLightsTheLightAndWinsTheLevel()
    {
        StartLevel();
        Game.Do("click PowerGear1");
        // The key snaps onto TargetPoint1; 2 later the light is open and the level is won in 4
        // seconds.
        Player.Run(2.5f);
        Assert.True(Find("MoveKey1").transform.position == Find("TargetPoint1").transform.position);
        Assert.Contains("TargetPoint1 plays KeySnap", output.ToString());
        Player.Run(2);
        Assert.Equal("LightOpened", Get<SpriteRenderer>("LightMid1").sprite.name);
        Assert.Equal(0.4f, Find("LightMid1").transform.localScale.x);
        Assert.Equal(4.5f, Find("LightLine1").transform.position.x, 1);
        Assert.Equal(GameInfo.GameState.Win, GameInfo.nowGameState);
        Assert.Equal("00:00:04", GameInfo.GetPlayerPassAllLevelBestScore());
        // 0.6 later both the current and the highest unlocked level are saved as 2, and Level_2
        // follows through the loading screen.
        Player.Run(0.6f);
        Assert.Equal(2, PlayerPrefs.GetInt("GearPlayerNowLevel", 0));
        Assert.Equal(2, PlayerPrefs.GetInt("GearPlayerMaxActivedLevel", 0));
        Assert.Contains("WinOrFailSound plays Win", output.ToString());
        Assert.NotNull(Find("BG"));
        Player.Run(2.6f);
        AssertInOrder("WinOrFailSound plays Win", "[scene] LoadLevel", "[scene] Level_2");
    }

    [Fact]
    public void LevelFieldRestartAndBackChangeTheLevelAndEscQuits()
    {
        StartLevel();
        // An empty field keeps level 1; level 3 loads on Restart without saving the current level,
        // which stays unset.
        Game.Do("type");
        Assert.Equal(1, GameInfo.levelValue);
        Game.Do("type 3");
        Game.Do("click BtnRestart");
        Assert.Null(Find("GameTitle"));
        Assert.Contains("UI(Clone) plays Click", output.ToString());
        Assert.Equal(-1, PlayerPrefs.GetInt("GearPlayerNowLevel", -1));
        Player.Run(1.6f);
        // Back from level 3 does save 2 before loading Level_2.
        Game.Do("click BtnBack");
        Assert.Equal(2, PlayerPrefs.GetInt("GearPlayerNowLevel", -1));
        Player.Run(1.6f);
        AssertInOrder("[scene] Level_3", "[scene] LoadLevel", "[scene] Level_2");

        Game.Do("key escape");
        Assert.True(Player.quit);
    }

    [Fact]
    public void WinningLevel15ShowsTheThanksScreenWithBothTimes()
    {
        StartLevel();
        // Winning level 15 in four seconds reaches Thanks with 00:00:04 as both times and saves
        // the pass-all flag.
        Game.Do("type 15");
        Game.Do("click BtnRestart");
        Player.Run(1.6f);
        Game.Do("click PowerGear1");
        Player.Run(9);
        Assert.Contains("[scene] Thanks", output.ToString());
        Assert.Equal("00:00:04", Get<Text>("BestTime").text);
        Assert.Equal("00:00:04", Get<Text>("TotalTime").text);
        Assert.Equal(1, PlayerPrefs.GetInt("GearPlayerPassAllLevel", 0));
    }

    [Fact]
    public void ProgressIsReadBackWhenTheGameStartsAgainAndTheResetButtonDeletesIt()
    {
        // Deleted first so the first run starts with no progress; the second run reads what the
        // first saved.
        string prefs = Path.Combine(Path.GetTempPath(), "gearpuzzle-twice.json");
        File.Delete(prefs);
        // The second run starts at Level_2 without loading Level_1, and its reset click leaves an
        // empty JSON object in the file.
        Assert.Contains("[scene] Level_2", Play(prefs, "wait 2\nclick PowerGear1\nwait 9\n"));
        string second = Play(prefs, "wait 2\nclick BtnReset\n");
        Assert.Contains("[scene] Level_2", second);
        Assert.DoesNotContain("[scene] Level_1", second);
        Assert.Equal("{}", File.ReadAllText(prefs));
    }

    static string Play(string prefs, string input)
    {
        // PLAYERPREFS points the child process at the given file instead of the shared test file
        // set in GameTest.
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        start.Environment["PLAYERPREFS"] = prefs;
        using (Process process = Process.Start(start))
        {
            process.StandardInput.Write(input);
            // Closing standard input ends the commands; the whole output is read before waiting
            // for exit.
            process.StandardInput.Close();
            string text = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return text;
        }
    }

    [Fact]
    public void BackgroundMusicPlaysItsLongTrackAndRandomClipsAcrossScenes()
    {
        // The long track plays at once; the random clip has played once after 1.2 and two to five
        // times after 11.2, still from the same BGMRandomObj.
        Game.Start();
        Player.Run(0.2f);
        GameObject bgm = Find("BGMRandomObj");
        Assert.Contains("AudioManager(Clone) plays BGMLong0", output.ToString());
        Player.Run(1);
        Assert.Equal(1, Count("plays BGMRandom0"));
        Player.Run(10);
        Assert.Same(bgm, Find("BGMRandomObj"));
        Assert.InRange(Count("plays BGMRandom0"), 2, 5);
    }
}
