/*
 * Checks the single rules under the jobs, mostly by calling LevelChange, GameInfo, RackMidManager
 * and WinOrFailSoundManager directly after setting their inputs, and by moving level 1's gears and
 * racks into place.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Rows: level 1 shows the title; Next shows when the level is below the max or all are passed,
    /// as in rows one and two; in row three level 5 equals max 5 unpassed, so Restart replaces
    /// Next.
    /// </summary>
    [Theory]
    [InlineData(1, 1, true, true, true, true, false)]
    [InlineData(2, 5, false, false, true, true, false)]
    [InlineData(5, 5, false, false, true, false, true)]
    public void RefreshUIBtnShowsTitleBackAndNextOrRestartByLevel(int level, int maxLevel, bool passAll, bool title, bool back, bool next, bool restart)
    {
        Game.Start();
        Player.Frame();
        LevelChange levelChange = Get<LevelChange>("UI(Clone)");
        GameInfo.levelValue = level;
        GameInfo.playerMaxActivedLevelValue = maxLevel;
        GameInfo.playerPassAllLevelFlag = passAll;
        levelChange.RefreshUIBtn();
        Assert.Equal(title, levelChange.gameNameObj.activeSelf);
        Assert.Equal(back, levelChange.btnBackObj.activeSelf);
        Assert.Equal(next, levelChange.btnNextObj.activeSelf);
        Assert.Equal(restart, levelChange.btnRestartObj.activeSelf);
    }

    /// <summary>
    /// From 15 Next saves 0, the level that reaches Thanks, and Back from 0 saves 15.
    /// </summary>
    [Fact]
    public void NextWrapsFrom15To0AndBackFrom0To15()
    {
        Game.Start();
        Player.Frame();
        LevelChange levelChange = Get<LevelChange>("UI(Clone)");
        GameInfo.levelValue = 15;
        levelChange.GoNextLevel();
        Assert.Equal(0, PlayerPrefs.GetInt("GearPlayerNowLevel", -1));
        levelChange.GoBackLevel();
        Assert.Equal(15, PlayerPrefs.GetInt("GearPlayerNowLevel", -1));
    }

    [Fact]
    public void RecordedTimesRefuseBadValuesLowerOnlyTheBestTimeAndAddEveryPlay()
    {
        // A level below 1 or above 15, or a negative time, saves nothing.
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, -1, 5);
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, 16, 5);
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, 1, -1);
        Assert.Equal("", PlayerPrefs.GetString("GearPlayerTotalTime", ""));

        // The best time keeps 3000 over the higher 3725; the total keeps every play per level with
        // its play count.
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, 1, 3000);
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, 1, 3725);
        Assert.Equal("{\"passLevelValue\":1,\"1\":3000}", PlayerPrefs.GetString("GearPlayerBestScore", ""));
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, 1, 725);
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Fail, 2, 100);
        Assert.Equal("{\"passLevelValue\":2,\"1\":{\"nowLevelPlayCount\":3,\"1\":3000,\"2\":3725,\"3\":725},\"2\":{\"nowLevelPlayCount\":1,\"1\":100}}",
            PlayerPrefs.GetString("GearPlayerTotalTime", ""));
        // Read back, the best time is 725 s, or 00:12:05, and the total 3000+3725+725+100 = 7550
        // s, or 02:05:50.
        RestartGameInfo();
        Assert.Equal("00:12:05", GameInfo.GetPlayerPassAllLevelBestScore());
        Assert.Equal("02:05:50", GameInfo.GetPlayGameTotalTime());
    }

    //the rack slides by its side of the driving gear and the gear's sense; a free gear on its other side turns the other way
    [Theory]
    [InlineData("PowerGear1", RackMoveDir.horizontal, 0, 1, -1, 0)]
    [InlineData("PowerGear2", RackMoveDir.horizontal, 0, 1, 1, 0)]
    [InlineData("PowerGear1", RackMoveDir.horizontal, 0, -1, 1, 0)]
    [InlineData("PowerGear2", RackMoveDir.horizontal, 0, -1, -1, 0)]
    [InlineData("PowerGear1", RackMoveDir.vertical, 1, 0, 0, 1)]
    [InlineData("PowerGear2", RackMoveDir.vertical, 1, 0, 0, -1)]
    [InlineData("PowerGear1", RackMoveDir.vertical, -1, 0, 0, -1)]
    [InlineData("PowerGear2", RackMoveDir.vertical, -1, 0, 0, 1)]
    public void RackDirectionAndFreeGearSenseFollowTheirSides(string powerGear, RackMoveDir initDir, float sideX, float sideY, float moveX, float moveY)
    {
        StartLevel();
        RackManager rack = Get<RackManager>("Rack1");
        GearManager freeGear = Get<GearManager>("FreeGear2");
        // The rack sits 0.7 from the gear on the tested side and the free gear 1.4, beyond the
        // rack; for example PowerGear1 with the rack above moves it toward negative x.
        var place = new Vector3(3, -4, 0);
        Find(powerGear).transform.position = place;
        rack.initDir = initDir;
        rack.transform.position = place + new Vector3(sideX * 0.7f, sideY * 0.7f, 0);
        freeGear.transform.position = place + new Vector3(sideX * 1.4f, sideY * 1.4f, 0);
        Game.Do("click " + powerGear);
        Player.Run(0.2f);
        Assert.True(rack.GetMoveDir == new Vector2(moveX, moveY));
        Assert.Same(rack.gameObject, freeGear.freeGearPowerObj);
        Assert.Equal(-System.Math.Sign(Get<GearManager>(powerGear).GetRotateAngle), System.Math.Sign(freeGear.GetRotateAngle));
    }

    [Fact]
    public void MidRackPassesControlOnlyWhenTheMovingRackStops()
    {
        StartLevel();
        RackMidManager rackMid = Get<RackMidManager>("RackMid");
        GameObject first = Find("Rack2"), second = Find("Rack1");
        // Rack2 moves first; Rack1's stop hands nothing over, and only Rack2's stop lets Rack1
        // move.
        Assert.True(rackMid.RackCanMove(first));
        Assert.False(rackMid.RackCanMove(second));
        rackMid.MidRackStop(second);
        Assert.False(rackMid.RackCanMove(second));
        rackMid.MidRackStop(first);
        Assert.True(rackMid.RackCanMove(second));
    }

    [Fact]
    public void WinOrFailSoundCutsTheOtherClipShortButNotItsOwn()
    {
        StartLevel();
        WinOrFailSoundManager sound = Get<WinOrFailSoundManager>("WinOrFailSound");
        // A second Fail call while Fail plays starts nothing; Win then replaces the clip and plays
        // once.
        sound.PlayFailOrWinAudio(false);
        sound.PlayFailOrWinAudio(false);
        Assert.Equal(1, Count("plays Fail"));
        sound.PlayFailOrWinAudio(true);
        Assert.Equal("Win", Get<AudioSource>("WinOrFailSound").clip.name);
        Assert.Equal(1, Count("plays Win"));
    }

    [Theory]
    [InlineData(1024, 768, 6.67f)]
    [InlineData(1920, 1080, 5f)]
    public void CameraWidensToKeepA16To9ViewOnANarrowerScreen(int width, int height, float size)
    {
        Game.Start();
        // On 1024 by 768 (4:3), keeping 16:9 widens size 5 by (16/9)/(4/3): 5 × 1.333 ≈ 6.67; 1920
        // by 1080 stays 5.
        Screen.width = width;
        Screen.height = height;
        Player.Run(1.6f);
        Assert.Equal(size, Get<Camera>("Main Camera").orthographicSize, 2);
    }
}
