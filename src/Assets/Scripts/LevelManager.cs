/*
 * Runs one level: it fits the orthographic camera to the screen, hooks each light's LightManager
 * into LightStateChange, and declares a win when every tracked light reports on. GameFail zooms
 * the camera in first. Both outcomes end in DelayChangeGameState, which on a win advances and
 * saves GameInfo progress, then loads the "LoadLevel" scene. Level 0 only fills the record texts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class LevelManager : MonoBehaviour
{

    private static LevelManager levelManagerObj = null;

    public GameObject[] allLightObj;
    private LightInfo[] allLightInfo;

    private GameObject winOrFailSoundObj = null;

    public Text thanksScoreText;
    public Text thanksTotalTimeText;

    #region 单例模式
    public static LevelManager GetLevelManagerObj
    {
        get { return levelManagerObj; }
    }
    #endregion

    void Start()
    {
        ChangeCameraSize();
        LoadLevel.LevelStart();

        Screen.sleepTimeout = -1;
        levelManagerObj = this;
        GameInfo.ChangeGameState(GameInfo.GameState.Normal);

        // Level 0 is where DelayChangeGameState wraps after the last level, so it shows records
        // and sets up no lights.
        if (GameInfo.levelValue == 0)
        {
            if (thanksScoreText != null)
            {
                string bestScore = GameInfo.GetPlayerPassAllLevelBestScore();
                if (!string.IsNullOrEmpty(bestScore))
                {
                    thanksScoreText.text = bestScore;
                }
            }

            if (thanksTotalTimeText != null)
            {
                string totalTime = GameInfo.GetPlayGameTotalTime();
                if (!string.IsNullOrEmpty(totalTime))
                {
                    thanksTotalTimeText.text = totalTime;
                }
            }
        }
        else
        {
            if (allLightObj.Length > 0)
            {
                allLightInfo = new LightInfo[allLightObj.Length];

                for (int i = 0; i < allLightObj.Length; i++)
                {
                    if (allLightObj[i] != null)
                    {
                        // Each LightManager reports back into LightStateChange; a null slot keeps
                        // a default entry whose flag stays false.
                        allLightObj[i].GetComponent<LightManager>().InitLight(LightStateChange);
                        LightInfo allLightTemp = new LightInfo();
                        allLightTemp.lightObj = allLightObj[i];
                        allLightTemp.lightOpenFlag = false;

                        allLightInfo[i] = allLightTemp;
                    }
                    else
                    {
                        print(string.Format("[Error]LevelManager allLightObj is null,index:{0}", i));
                    }
                }
            }

            winOrFailSoundObj = GameObject.FindGameObjectWithTag("WinOrFailSound");
        }
    }

    private void ChangeCameraSize()
    {
        float cameraSizeH = GetComponent<Camera>().orthographicSize;
        // The width that the current height shows at 16:9 is the width that must stay visible on
        // any screen.
        float cameraSizeW = cameraSizeH * 2 * 16 / 9;

        float screenAspect = (float)Screen.width / Screen.height;
        float sizeW = cameraSizeH * 2 * screenAspect;

        // Only narrower screens change: size 5 needs width 17.78; on 4:3 it shows 13.33, so size
        // becomes 17.78 / (2 × 1.333) = 6.67. Wider screens keep 5.
        if (sizeW < cameraSizeW)
        {
            cameraSizeH = cameraSizeW / (2 * screenAspect);
            GetComponent<Camera>().orthographicSize = cameraSizeH;

        }
    }

    /// <summary>
    /// Sets the reporting light's flag, then scans all entries; a win needs every flag true, so the
    /// last light to turn on triggers it. Elapsed time is rounded to whole seconds.
    /// </summary>
    private void LightStateChange(GameObject lightObj,bool flag)
    {
        bool winFlag = true;
        for (int i = 0; i < allLightInfo.Length; i++)
        {
            if (allLightInfo[i].lightObj == lightObj)
            {
                allLightInfo[i].lightOpenFlag = flag;
            }

            if (!allLightInfo[i].lightOpenFlag)
            {
                winFlag = false;
            }
        }

        if (winFlag)
        {
            GameInfo.ChangeGameState(GameInfo.GameState.Win);
            GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, GameInfo.levelValue, (int)Mathf.Round(Time.timeSinceLevelLoad));
            DoDelayChangeGameState(0.5f);
        }
    }

    public void GameFail()
    {
        GameInfo.ChangeGameState(GameInfo.GameState.Fail);
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Fail, GameInfo.levelValue, (int)Mathf.Round(Time.timeSinceLevelLoad));

        GameObject cameraObj = GameObject.FindWithTag("MainCamera");               
        // Targets one unit below the current size, so the camera zooms in.
        StartCoroutine(DelayGameOver(0.02f, GetComponent<Camera>().orthographicSize - 1,cameraObj));

        PlayFailOrWinAudio(false);
    }

    /// <summary>
    /// Each run waits timeValue, closes a Time.deltaTime fraction of the gap toward targetValue,
    /// and starts a fresh copy of itself until the gap is under 0.1; only then is the scene change
    /// scheduled. A null cameraObj ends the chain with no scene change.
    /// </summary>
    IEnumerator DelayGameOver(float timeValue,float targetValue,GameObject cameraObj)
    {       
        yield return new WaitForSeconds(timeValue);

        if (cameraObj != null)
        {
            cameraObj.GetComponent<Camera>().orthographicSize = Mathf.Lerp(cameraObj.GetComponent<Camera>().orthographicSize, targetValue, Time.deltaTime);

            if (Mathf.Abs(cameraObj.GetComponent<Camera>().orthographicSize - targetValue) >= 0.1f)
            {
                StartCoroutine(DelayGameOver(timeValue, targetValue, cameraObj));
            }
            else
            {
                DoDelayChangeGameState(0.5f);
            }
        }     
    }

    private void DoDelayChangeGameState(float waitTime)
    {
        StartCoroutine(DelayChangeGameState(waitTime));       

    }

    IEnumerator DelayChangeGameState(float timeValue)
    {
        yield return new WaitForSeconds(timeValue);

        if (GameInfo.nowGameState == GameInfo.GameState.Win)
        {
            // Past the last level the run counts as all levels passed: the flag is saved only the
            // first time, and the level wraps to 0.
            if (GameInfo.levelValue < GameInfo.levelMaxValue)
            {
                GameInfo.levelValue++;
            }
            else
            {
                if (!GameInfo.playerPassAllLevelFlag)
                {
                    GameInfo.playerPassAllLevelFlag = true;
                    GameInfo.SavePlayerPassAllLevelInfo();
                }
        
                GameInfo.levelValue = 0;
            }

            if (GameInfo.levelValue > GameInfo.playerMaxActivedLevelValue)
            {
                GameInfo.playerMaxActivedLevelValue = GameInfo.levelValue;
            }

            GameInfo.SavePlayerNowLevelInfo();
            GameInfo.SavePlayerMaxActivedLevelInfo();

            PlayFailOrWinAudio(true);

            LoadLevel.LevelFinish();

            // Gives the win audio a second before the scene loads; a fail played its audio in
            // GameFail.
            yield return new WaitForSeconds(1.0f);
        }

        SceneManager.LoadSceneAsync("LoadLevel");
    }

    private void PlayFailOrWinAudio(bool winFlag)
    {
        winOrFailSoundObj.GetComponent<WinOrFailSoundManager>().PlayFailOrWinAudio(winFlag);
    }

    /// <summary>
    /// Value type, so LightStateChange writes through the array element rather than a copy.
    /// </summary>
    public struct LightInfo
    {
        public GameObject lightObj;
        public bool lightOpenFlag;
    }
}
