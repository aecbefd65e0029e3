/*
 * Keeps the player's progress in static fields, loaded from PlayerPrefs once, when the class is
 * first touched. Level numbers and the pass-all flag are stored as ints. The best win time per
 * level and every attempt's time per level are stored as LitJson strings. Callers change the
 * public fields and then call the matching Save method. RecordPlayerNowLevelTimeInfo updates both
 * time dictionaries and persists them itself, and the two Get…Time methods sum seconds into
 * hh:mm:ss text. nowGameState is shared with other scripts; GearManager rotates gears only while
 * it is Normal.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public class GameInfo : MonoBehaviour
{

    public enum GameState
    {
        Normal,
        Fail,
        Win,
        ChangeLevel
    }

    /// <summary>
    /// Highest valid level, used to validate recorded levels and to check the pass-all flag.
    /// </summary>
    public const int levelMaxValue = 15;
    //最大通过关卡
    const string playerMaxActivedLevelKey = "GearPlayerMaxActivedLevel";
    //当前关卡
    const string playerNowLevelKey = "GearPlayerNowLevel";
    //是否通过全部关卡
    const string playerPassAllLevelKey = "GearPlayerPassAllLevel";
    //通关信息（记录每关最优时间）
    const string playerBestScoreKey = "GearPlayerBestScore";
    //通关信息（记录每关游戏总时间）
    const string playerTotalTimeKey = "GearPlayerTotalTime";

    /// <summary>
    /// Best-score JSON has the form {"passLevelValue": N, "1": t1, …, "N": tN}, and the total-time
    /// JSON uses the same top level with nested objects per level.
    /// </summary>
    const string passLevelValueKey = "passLevelValue";
    /// <summary>
    /// Each level's nested object is {"nowLevelPlayCount": k, "1": time1, …, "k": timek}.
    /// </summary>
    const string nowLevelPlayCountKey = "nowLevelPlayCount";

    public static GameState nowGameState = GameState.Normal;

    public static int levelValue = GetPlayerNowLevelValue();
    public static int playerMaxActivedLevelValue = GetPlayerMaxActivedLevelValue();
    /// <summary>
    /// Must stay after the max-level field, because its getter reads that field during static
    /// initialization; the getter's return value, not the false it assigns inside, is what ends up
    /// here.
    /// </summary>
    public static bool playerPassAllLevelFlag = GetPlayerPassAllLevelValue();

    private static Dictionary<int, int> playerPassLevelBestScoreDic = GetPlayerBestScoreInfo();
    private static List<int> levelTotalTimeList;
    /// <summary>
    /// Maps each level to every attempt's time, in the order recorded.
    /// </summary>
    private static Dictionary<int, List<int>> playerTotalTimeDic = GetPlayerTotalTimeInfo();

    public static void ChangeGameState(GameState state)
    {
        nowGameState = state;
    }

    private static int GetPlayerMaxActivedLevelValue()
    {
        // Defaults to 1 when no value is saved, so the first level is always unlocked.
        return PlayerPrefs.GetInt(playerMaxActivedLevelKey,1);
    }

    public static void SavePlayerMaxActivedLevelInfo()
    {
        PlayerPrefs.SetInt(playerMaxActivedLevelKey,playerMaxActivedLevelValue);
    }

    private static int GetPlayerNowLevelValue()
    {
        return PlayerPrefs.GetInt(playerNowLevelKey, 1);
    }
    public static void SavePlayerNowLevelInfo()
    {
        PlayerPrefs.SetInt(playerNowLevelKey, levelValue);
    }
    private static bool GetPlayerPassAllLevelValue()
    {
        int passAllLevel=PlayerPrefs.GetInt(playerPassAllLevelKey, 0);
        // If a saved pass-all flag is set but fewer than 15 levels are unlocked, 0 is written
        // back. With saved 1 and max level 10, the stored value becomes 0, yet this still returns
        // true for the current session.
        if (passAllLevel > 0 && playerMaxActivedLevelValue < levelMaxValue )
        {
            playerPassAllLevelFlag = false;
            SavePlayerPassAllLevelInfo();
        }
        return passAllLevel > 0 ? true : false;
    }

    public static void SavePlayerPassAllLevelInfo()
    {
        PlayerPrefs.SetInt(playerPassAllLevelKey, playerPassAllLevelFlag == true ? 1 : 0);
    }

    private static Dictionary<int,int> GetPlayerBestScoreInfo()
    {
        Dictionary<int, int> dic = new Dictionary<int, int>();
        // A missing key yields an empty string, and the method returns an empty dictionary.
        string valueStr=PlayerPrefs.GetString(playerBestScoreKey, string.Empty);
        if (!string.IsNullOrEmpty(valueStr))
        {
            try
            {
                JsonData tempData = JsonMapper.ToObject(valueStr);
                if (tempData != null && tempData[passLevelValueKey] != null)
                {
                    int passLevelValue=(int)tempData[passLevelValueKey];//关卡数量
                    if (passLevelValue > 0)
                    {
                        // Expects consecutive level keys "1" to N. If any read fails, the catch
                        // logs it and the entries read so far are still returned.
                        for (int i = 1; i <= passLevelValue; i++)
                        {
                            dic.Add(i,(int)tempData[i.ToString()]);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                print(string.Format("[Exception]GameInfo GetPlayerBestScoreInfo ex:{0}",ex.Message));
            }
        }
        return dic;
    }

    public static void RecordPlayerNowLevelTimeInfo(GameState state,int level,int score)
    {
        try
        {
            // Accepts levels 0 through 15 and non-negative scores; anything else is logged and
            // ignored.
            if(level < 0 || level > levelMaxValue || score < 0)
            {
                print(string.Format("[Error]RecordPlayerNowLevelTimeInfo stat:{0},level:{1},score:{2}", state,level,score));
                return;
            }
            // Only wins affect the best time, and lower is better: a stored 120 with a new 95
            // becomes 95, while 130 or an equal 120 leaves it unchanged and unsaved.
            if (state == GameState.Win)
            {
                if (playerPassLevelBestScoreDic.ContainsKey(level))
                {
                    if (playerPassLevelBestScoreDic[level] > score)
                    {
                        playerPassLevelBestScoreDic[level] = score;
                        SavePlayerBestScoreInfo();
                    }
                }
                else
                {
                    playerPassLevelBestScoreDic.Add(level, score);
                    SavePlayerBestScoreInfo();
                }
            }
            // Every attempt is appended whatever its state, so failures also count toward total
            // play time.
            if (playerTotalTimeDic.ContainsKey(level))
            {
                List<int> totalTimeList = playerTotalTimeDic[level];
                totalTimeList.Add(score);
                // The list is changed in place, so this assignment stores the same reference
                // again.
                playerTotalTimeDic[level] = totalTimeList;
            }
            else
            {
                List<int> totalTimeList = new List<int>();
                totalTimeList.Add(score);
                playerTotalTimeDic.Add(level, totalTimeList);
            }
            // Rewrites the whole total-time JSON on every recorded attempt.
            SavePlayerTotalTimeInfo();
        }
        catch (Exception ex)
        {
            print(string.Format("[Exception]RecordPlayerNowLevelTimeInfo ex:{0}", ex.Message));
        }
    }

    private static void SavePlayerBestScoreInfo()
    {
        // With an empty dictionary nothing is written, so any previously saved string stays.
        if (playerPassLevelBestScoreDic.Count > 0)
        {
            int levelCountValue = playerPassLevelBestScoreDic.Count;
            JsonData tempData = new JsonData();
            tempData[passLevelValueKey] = levelCountValue;
            foreach (var item in playerPassLevelBestScoreDic)
            {
                tempData[item.Key.ToString()] = item.Value;
            }
            PlayerPrefs.SetString(playerBestScoreKey, tempData.ToJson());
        }
    }

    /// <summary>
    /// Sums the best win times of all levels and formats them as hh:mm:ss; it returns an empty
    /// string when there are none or the sum is 0.
    /// </summary>
    public static string GetPlayerPassAllLevelBestScore()
    {
        string str = string.Empty;
        int totalScore = 0;
        if (playerPassLevelBestScoreDic.Count > 0)
        {
            foreach (var item in playerPassLevelBestScoreDic)
            {
                totalScore += item.Value;
            }
        }
        if (totalScore > 0)
        {
            int hourValue = 0;
            int mmValue = 0;
            int ssValue = 0;
            int remainSeconds = 0;
            // Example: 3725 seconds gives 1 hour, 125 remaining, 2 minutes, 5 seconds, which
            // prints "01:02:05"; hours of 100 or more print more digits.
            hourValue = totalScore / 3600;
            remainSeconds = totalScore - (hourValue * 3600);
            mmValue = remainSeconds / 60;
            remainSeconds -= (mmValue * 60);
            ssValue = remainSeconds;
            str = string.Format("{0}:{1}:{2}", hourValue.ToString("00"), mmValue.ToString("00"), ssValue.ToString("00"));
        }
        return str;
    }

    private static Dictionary<int, List<int>> GetPlayerTotalTimeInfo()
    {
        Dictionary<int, List<int>> dic = new Dictionary<int, List<int>>();
        string valueStr = PlayerPrefs.GetString(playerTotalTimeKey, string.Empty);
        if (!string.IsNullOrEmpty(valueStr))
        {
            try
            {
                JsonData tempData = JsonMapper.ToObject(valueStr);
                if (tempData != null && tempData[passLevelValueKey] != null)
                {
                    int passLevelValue = (int)tempData[passLevelValueKey];
                    if (passLevelValue > 0)
                    {
                        for (int i = 1; i <= passLevelValue; i++)
                        {
                            List<int> list = new List<int>();
                            JsonData itemData = tempData[i.ToString()];
                            // Reads that level's attempt count, then the times stored under keys
                            // "1" to count.
                            int countValue = (int)itemData[nowLevelPlayCountKey];
                            for (int j = 0; j < countValue; j++)
                            {
                                list.Add((int)itemData[(j + 1).ToString()]);
                            }
                            dic.Add(i, list);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                print(string.Format("[Exception]GameInfo GetPlayerTotalTimeInfo ex:{0}", ex.Message));
            }
        }
        return dic;
    }

    private static void SavePlayerTotalTimeInfo()
    {
        if (playerTotalTimeDic.Count > 0)
        {
            int levelCountValue = playerTotalTimeDic.Count;
            JsonData tempData = new JsonData();
            tempData[passLevelValueKey] = levelCountValue;
            foreach (var item in playerTotalTimeDic)
            {
                JsonData itemData = ListToJsonData(item.Value);
                tempData[item.Key.ToString()] = itemData;
            }
            PlayerPrefs.SetString(playerTotalTimeKey, tempData.ToJson());
        }
    }

    /// <summary>
    /// Converts an attempt list into the nested per-level object, using 1-based keys.
    /// </summary>
    static JsonData ListToJsonData(List<int> timeList)
    {
        JsonData tempData = new JsonData();
        tempData[nowLevelPlayCountKey] = timeList.Count;
        for (int i = 0; i < timeList.Count; i++)
        {
            tempData[(i + 1).ToString()] = timeList[i];
        }
        return tempData;
    }

    /// <summary>
    /// Sums every attempt of every level. For example, [30, 45] plus [100] makes 175 seconds, shown
    /// as "00:02:55".
    /// </summary>
    public static string GetPlayGameTotalTime()
    {
        string str = string.Empty;
        int totalScore = 0;
        if (playerTotalTimeDic.Count > 0)
        {
            foreach (var item in playerTotalTimeDic)
            {
                foreach (var itemTime in item.Value)
                {
                    totalScore += itemTime;
                }
            }
        }
        if (totalScore > 0)
        {
            int hourValue = 0;
            int mmValue = 0;
            int ssValue = 0;
            int remainSeconds = 0;
            hourValue = totalScore / 3600;
            remainSeconds = totalScore - (hourValue * 3600);
            mmValue = remainSeconds / 60;
            remainSeconds -= (mmValue * 60);
            ssValue = remainSeconds;
            str = string.Format("{0}:{1}:{2}", hourValue.ToString("00"), mmValue.ToString("00"), ssValue.ToString("00"));
        }
        return str;
    }

}
