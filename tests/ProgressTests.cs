using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
    [Fact]
    public void WonAndFailedTimesAreSavedAsJsonAndReadBackAtStart()
    {
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, 1, 5);
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Fail, 1, 3);

        Assert.Equal("{\"passLevelValue\":1,\"1\":5}", PlayerPrefs.GetString("GearPlayerBestScore", ""));
        Assert.Equal("{\"passLevelValue\":1,\"1\":{\"nowLevelPlayCount\":2,\"1\":5,\"2\":3}}", PlayerPrefs.GetString("GearPlayerTotalTime", ""));
        RestartGameInfo();
        Assert.Equal("00:00:05", GameInfo.GetPlayerPassAllLevelBestScore());
        Assert.Equal("00:00:08", GameInfo.GetPlayGameTotalTime());
    }
}
