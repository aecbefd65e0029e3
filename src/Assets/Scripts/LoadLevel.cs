/*
 * Drives the "LoadLevel" transition scene. On Start it instantiates the UI and audio prefabs once,
 * keeping them across scene loads. It shows the target level number, or "Thanks" for level 0, and
 * fades the background in. After 1.5 s it loads the level scene named from GameInfo.levelValue.
 * The static LevelStart and LevelFinish reach the same persistent UI object to hide the text,
 * refresh buttons and fade the background out or back in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour
{
    public GameObject UIObj;
	public GameObject audioManagerObj;
    /// <summary>
    /// Static so the instance survives scene reloads. Later Starts see it as non-null and skip
    /// instantiating a duplicate.
    /// </summary>
    private static GameObject btnUIObj;
	private static GameObject audioObj;
    // Use this for initialization
    void Start()
    {
        if (UIObj != null && btnUIObj == null)
        {
            btnUIObj = Instantiate(UIObj);
            //跳转场景不销毁UI对象
            DontDestroyOnLoad(btnUIObj);
        }
		
		if (audioManagerObj != null && audioObj == null)
        {
            audioObj = Instantiate(audioManagerObj);
            //跳转场景不销毁UI对象
            DontDestroyOnLoad(audioObj);
        }

        // Level 0 is the state GoNextLevel reaches after the last level.
        if (GameInfo.levelValue != 0)
        {
            btnUIObj.GetComponent<LevelChange>().ShowLevelInfo(GameInfo.levelValue.ToString());
        }
        else {
            //结束层
            btnUIObj.GetComponent<LevelChange>().ShowLevelInfo("Thanks");
        } 

        // A normal-speed show takes about 1.24 s, so it finishes within the 1.5 s delay before the
        // next scene loads.
        ChangeBGImageColor(LevelChange.BGShowType.show, LevelChange.BGShowSpeed.normal);

		StartCoroutine(DelayLoadScene(1.5f));
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator DelayLoadScene(float timeValue) {
        yield return new WaitForSeconds(timeValue);

        if (GameInfo.levelValue == 0)
        {

            SceneManager.LoadSceneAsync("Thanks");
        }else {
            // Level scenes must be named "Level_" plus the number, for example "Level_3".
            SceneManager.LoadSceneAsync("Level_"+ GameInfo.levelValue);
        }
    }

    /// <summary>
    /// 进入关卡执行，隐藏上个关卡的提示信息
    /// </summary>
    public static void LevelStart() {
        // Hides the level number, updates the buttons for the current level, then fades the
        // background away at normal speed.
        HideUIObj();
        RefreshUIBtn();
        ChangeBGImageColor(LevelChange.BGShowType.hide, LevelChange.BGShowSpeed.normal);

    }


    /// <summary>
    /// 改变背景图片颜色
    /// </summary>
    private static void ChangeBGImageColor(LevelChange.BGShowType type, LevelChange.BGShowSpeed showSpeed) {
        // Each static helper only logs when the UI object has not been created yet, which happens
        // when no LoadLevel Start has run with UIObj set.
        if(btnUIObj != null)
        {
            btnUIObj.GetComponent<LevelChange>().ChangeBGImage(type, showSpeed);
        }
        else
        {
            print(string.Format("[Error] LoadLevel ChangeBGImageColor btnUIObj is null,type:{0}", type));
        }
    }

    /// <summary>
    /// 隐藏提醒UI
    /// </summary>
    private static void HideUIObj()
    {
        if (btnUIObj != null)
        {
            btnUIObj.GetComponent<LevelChange>().HideUIObj();
        }
        else
        {
            print(string.Format("[Error] LoadLevel HideUIObj btnUIObj is null"));
        }
    }

    /// <summary>
    /// 刷新UI按钮
    /// </summary>
    private static void RefreshUIBtn() {
        if (btnUIObj != null)
        {
            btnUIObj.GetComponent<LevelChange>().RefreshUIBtn();
        }
        else
        {
            print(string.Format("[Error] LoadLevel RefreshUIBtn btnUIObj is null"));
        }
    }

    /// <summary>
    /// 退出关卡执行
    /// </summary>
    public static void LevelFinish()
    {
        // Uses quick speed, so the background covers the level in about 0.875 s.
        ChangeBGImageColor(LevelChange.BGShowType.show, LevelChange.BGShowSpeed.quickly);
    }

}
