using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as the game does on a new install: PlayerPrefs in an empty temporary file, GameInfo read from them,
/// the console caught. The engine stand-in is global state, so the tests run one at a time.
/// </summary>
public abstract class GameTest
{
    protected readonly StringWriter output = new StringWriter();

    static GameTest()
    {
        // Set before any PlayerPrefs use, so every test shares one temporary file.
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "gearpuzzle-tests.json"));
    }

    protected GameTest()
    {
        // Captured per test; Count and AssertInOrder search it.
        Console.SetOut(output);
        // GameInfo keeps its values in static fields, so clearing prefs and then re-reading them
        // gives each test a new-install start.
        PlayerPrefs.DeleteAll();
        RestartGameInfo();
    }

    //what GameInfo's static fields read from PlayerPrefs when the game starts, read again through its own methods
    protected static void RestartGameInfo()
    {
        const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        // The state is not stored in prefs, so it is reset directly.
        GameInfo.nowGameState = GameInfo.GameState.Normal;
        foreach ((string field, string reader) in new[] {
            ("levelValue", "GetPlayerNowLevelValue"), ("playerMaxActivedLevelValue", "GetPlayerMaxActivedLevelValue"),
            ("playerPassAllLevelFlag", "GetPlayerPassAllLevelValue"), ("playerPassLevelBestScoreDic", "GetPlayerBestScoreInfo"),
            ("playerTotalTimeDic", "GetPlayerTotalTimeInfo") })
        {
            // NonPublic lets private fields and readers be reached; each reader is static and
            // takes no arguments.
            typeof(GameInfo).GetField(field, all).SetValue(null, typeof(GameInfo).GetMethod(reader, all).Invoke(null, null));
        }
    }

    //a new game, played until level 1 has started
    protected static void StartLevel()
    {
        Game.Start();
        // Enough time for the loading screen to hand over to Level_1.
        Player.Run(1.6f);
    }

    protected static GameObject Find(string name)
    {
        return Player.Live().FirstOrDefault(obj => obj.name == name);
    }

    protected static T Get<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }

    protected int Count(string line)
    {
        // Pieces minus one is the number of occurrences: "a-b-a" split on "a" gives 3 pieces, so
        // 2.
        return output.ToString().Split(line).Length - 1;
    }

    protected void AssertInOrder(params string[] lines)
    {
        int index = 0;
        foreach (string line in lines)
        {
            // Each search starts at the previous match, not after it, so a line repeated in the
            // list can match the same occurrence.
            index = output.ToString().IndexOf(line, index, StringComparison.Ordinal);
            Assert.True(index >= 0, "missing in order: " + line);
        }
    }
}
