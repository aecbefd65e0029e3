/*
 * Runs the persistent level UI. It fades a background image in or out over frames, moves the
 * current level forward, back or to a restart through the "LoadLevel" scene, and decides which
 * navigation buttons and the title are visible. Level data lives in static GameInfo fields, which
 * this class reads and writes. ChangeBGImage only sets the starting alpha and the fade direction.
 * Update then moves the alpha toward its end each frame until BGChangeFlag clears. Escape quits
 * the application from any scene this object is alive in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// 游戏关卡控制
/// </summary>
public class LevelChange : MonoBehaviour
{
    /// <summary>
    /// Read only by LevelTextChange, which copies its numeric text into GameInfo.levelValue.
    /// </summary>
    public Text inputLevelText;
    public Image BGImage;
    public enum BGShowType
    {
        none = 0,
        show = 1,
        hide = 2
    }

    public enum BGShowSpeed
    {
        normal = 0,
        quickly = 1
    }

    //pannel object
    public Text showLevelText;
    public GameObject btnNextObj, btnBackObj, btnRestartObj;
    //游戏标题
    public GameObject gameNameObj;

    //图片背景显示
    private BGShowType BGShowValue;
    /// <summary>
    /// Update fades only while this is true. ChangeBGImage sets it, and Update clears it when alpha
    /// reaches 0 or 1 or when the type is none.
    /// </summary>
    private bool BGChangeFlag;
    /// <summary>
    /// Alpha change per second for the first, slower half of a fade; the paired "2" value is used
    /// for the second half.
    /// </summary>
    private const float colorChangeNormalValue = 0.55f;
    private const float colorChangeNormalValue2 = 1.50f;
    /// <summary>
    /// Quick rates: a show from 0 takes 0.5/0.8 = 0.625 s, then 0.5/2 = 0.25 s, about 0.875 s in
    /// all.
    /// </summary>
    private const float colorChangeQuicklyValue = 0.8f;
    private const float colorChangeQuicklyValue2 = 2f;
    private float colorAlphaValue;
    private float colorChangeValue = colorChangeNormalValue;
    private float colorChangeValue2 = colorChangeNormalValue2;
    // Use this for initialization
    void Start()
    {
		
    }

    // Update is called once per frame
    void Update()
    {
		//esc消息退出
		if(Input.GetKeyDown(KeyCode.Escape))
        {
			Application.Quit();
        }

        //背景图片的渐变
        if(BGChangeFlag)
        {
            // Assigning BGShowType.none through ChangeBGImage during a fade lands here and stops
            // the fade where it is.
            switch (BGShowValue)
            {

                case BGShowType.none:
                    BGChangeFlag = false;
                    break;
                case BGShowType.show:
                    // Show starts slow and ends fast. At normal speed, 0 to 0.5 takes 0.5/0.55 ≈
                    // 0.91 s and 0.5 to 1 takes 0.5/1.5 ≈ 0.33 s, about 1.24 s in all.
                    if (BGImage.color.a >= 0.5f)
                    {
                        colorAlphaValue = BGImage.color.a + colorChangeValue2 * Time.deltaTime;
                    }
                    else
                    {
                        colorAlphaValue = BGImage.color.a + colorChangeValue * Time.deltaTime;
                    }
                    // Clamped so an overshooting frame step cannot push alpha past 1.
                    if (colorAlphaValue >= 1f)
                    {
                        colorAlphaValue = 1f;
                        BGChangeFlag = false;
                    }
                    // Only alpha changes; the image's RGB tint is kept.
                    BGImage.color = new Color(BGImage.color.r, BGImage.color.g, BGImage.color.b, colorAlphaValue);

                    break;
                case BGShowType.hide:
                    // Hide also starts slow while alpha is above 0.5 and speeds up once it falls
                    // to 0.5 or below.
                    if (BGImage.color.a <= 0.5f)
                    {
                         colorAlphaValue = BGImage.color.a - colorChangeValue2 * Time.deltaTime;
                    }
                    else
                    {
                        colorAlphaValue = BGImage.color.a - colorChangeValue * Time.deltaTime;
                    }
                    if (colorAlphaValue <= 0f)
                    {
                        colorAlphaValue = 0f;
                        BGChangeFlag = false;
                        BGImage.color = new Color(BGImage.color.r, BGImage.color.g, BGImage.color.b, colorAlphaValue);
                        // A fully transparent image is deactivated, so ChangeBGImage must
                        // reactivate it before the next fade.
                        BGImage.gameObject.SetActive(false);
                    }
                    else
                    {
                        BGImage.color = new Color(BGImage.color.r, BGImage.color.g, BGImage.color.b, colorAlphaValue);
                    }
                    
                    break;
                default:
                    BGChangeFlag = false;
                    break;
            }

        }
    }

    /// <summary>
    /// Levels wrap. With levelMaxValue 20, Next from 20 sets 0, which LoadLevel sends to the
    /// "Thanks" scene. Next from 0 then gives 1.
    /// </summary>
    public void GoNextLevel()
    {
        GameInfo.ChangeGameState(GameInfo.GameState.ChangeLevel);
        HideGameNameLogo();
        PlayUIAudio();
        if (GameInfo.levelValue < GameInfo.levelMaxValue)
        {
            GameInfo.levelValue++;
        }
        else
        {
            //增加无限循环
            GameInfo.levelValue = 0;
        }
        // The intermediate scene shows the level text and then loads the chosen level. The new
        // levelValue is saved after it is changed.
        SceneManager.LoadSceneAsync("LoadLevel");
        GameInfo.SavePlayerNowLevelInfo();
    }

    public void GoBackLevel()
    {
        GameInfo.ChangeGameState(GameInfo.GameState.ChangeLevel);
        HideGameNameLogo();
        PlayUIAudio();
        if (GameInfo.levelValue > 0)
        {
            GameInfo.levelValue--;
        }
        else
        {
            // Back from 0 wraps to levelMaxValue, the mirror of GoNextLevel's wrap to 0.
            GameInfo.levelValue = GameInfo.levelMaxValue;
        }
        SceneManager.LoadSceneAsync("LoadLevel");
        GameInfo.SavePlayerNowLevelInfo();
    }

    public void RestartLevel()
    {
        GameInfo.ChangeGameState(GameInfo.GameState.ChangeLevel);
        HideGameNameLogo();
        PlayUIAudio();
        // Reloads the same levelValue and saves nothing, since the level is unchanged.
        SceneManager.LoadSceneAsync("LoadLevel");
    }

    private void PlayUIAudio()
    {
        GetComponent<AudioSource>().Play();
    }

    public void LevelTextChange() {
        if (inputLevelText != null && !string.IsNullOrEmpty(inputLevelText.text))
        {
            // int.Parse accepts only whole-number text; the value is used as is, with no range
            // check against levelMaxValue.
            GameInfo.levelValue = int.Parse(inputLevelText.text);
        }
    }

    /// <summary>
    /// 显示背景色(渐变)
    /// </summary>
    public void ChangeBGImage(BGShowType type, BGShowSpeed showSpeed = BGShowSpeed.normal)
    {
        // Any speed other than normal uses the quick rates.
        if(showSpeed == BGShowSpeed.normal)
        {
            colorChangeValue = colorChangeNormalValue;
            colorChangeValue2 = colorChangeNormalValue2;
        }
        else
        {
            colorChangeValue = colorChangeQuicklyValue;
            colorChangeValue2 = colorChangeQuicklyValue2;
        }
        switch (type)
        {
            case BGShowType.none:
                break;
            case BGShowType.show:
                BGImage.gameObject.SetActive(true);
                // Show always starts from fully transparent and hide from fully opaque, whatever
                // the alpha is at the moment of the call.
                BGImage.color = new Color(BGImage.color.r, BGImage.color.g, BGImage.color.b, 0f);
                BGChangeFlag = true;
                break;
            case BGShowType.hide:
                BGImage.gameObject.SetActive(true);
                BGImage.color = new Color(BGImage.color.r, BGImage.color.g, BGImage.color.b, 1f);
                BGChangeFlag = true;
                break;
            default:
                break;
        }
        // Stored even for none, so Update's none branch clears a running fade.
        BGShowValue = type;
    }

    public void ShowLevelInfo(string levelInfo) {
        HideGameNameLogo();
        showLevelText.gameObject.SetActive(true);
        showLevelText.text = levelInfo;
    }

    public void HideUIObj() {
        showLevelText.gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新按钮
    /// </summary>
    public void RefreshUIBtn() {
        //游戏标题
        if (GameInfo.levelValue == 1)
        {
            gameNameObj.SetActive(true);
        }
        else
        {
            gameNameObj.SetActive(false);
        }

        //第1关没有玩过之前，不能显示回退按钮
        if (GameInfo.levelValue == 1 && !GameInfo.playerPassAllLevelFlag)
        {
            // Back stays hidden on level 1 until the player has passed every level.
            btnBackObj.SetActive(false);
        }
        else
        {
            btnBackObj.SetActive(true);
        }
        // Below the highest unlocked level, Next shows and Restart hides. On that level, Next
        // shows only once all levels are passed; otherwise Restart shows instead. If levelValue is
        // above playerMaxActivedLevelValue, both buttons keep their previous state.
        if (GameInfo.playerMaxActivedLevelValue > GameInfo.levelValue)
        {
            btnRestartObj.SetActive(false);
            btnNextObj.SetActive(true);
        }
        else if (GameInfo.playerMaxActivedLevelValue == GameInfo.levelValue)
        {
            if (GameInfo.playerPassAllLevelFlag)
            {
                btnRestartObj.SetActive(false);
                btnNextObj.SetActive(true);
            }
            else
            {
                btnRestartObj.SetActive(true);
                btnNextObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called by every navigation action and by ShowLevelInfo, so the title only stays up until the
    /// first transition.
    /// </summary>
    private void HideGameNameLogo() {
        if (gameNameObj.activeSelf)
        {
            gameNameObj.SetActive(false);
        }
    }
}
