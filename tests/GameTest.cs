using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as the game does on a new install: PlayerPrefs in an empty temporary file, GameInfo read from them.
/// The engine stand-in is global state, so the tests run one at a time.
/// </summary>
public abstract class GameTest
{
    static GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "gearpuzzle-tests.json"));
    }

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        RestartGameInfo();
    }

    //GameInfo reads PlayerPrefs once, when the game starts
    protected static void RestartGameInfo()
    {
        typeof(GameInfo).TypeInitializer.Invoke(null, null);
    }
}
