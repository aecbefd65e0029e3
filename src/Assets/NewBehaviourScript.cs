/*
 * Fades a UI image's alpha a little each frame while BGChangeFlag is set: toward 1 when showFlag
 * is true, toward 0 otherwise. The step speed depends on which side of 0.5 the alpha is on.
 * Showing moves at 0.8 per second below 0.5 and 2 per second above it. Hiding mirrors this, moving
 * slowly above 0.5 and fast below it. Each fade prints its progress and the milliseconds since
 * startTime, clears the flag when it reaches its end value, and a finished hide also deactivates
 * the image's GameObject. BtnClickTest is a separate button handler that wipes saved PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewBehaviourScript : MonoBehaviour
{

    public Image BGImage;

    /// <summary>
    /// The fade runs only while this is true, and each branch sets it back to false once alpha
    /// reaches 1 or 0.
    /// </summary>
    bool BGChangeFlag = false;
    /// <summary>
    /// Both rates are alpha units per second, scaled by Time.deltaTime; at 60 fps (deltaTime about
    /// 0.0167) the 0.8 rate moves alpha about 0.013 per frame.
    /// </summary>
    const float colorChangeValue = 0.8f;
    const float colorChangeValue2 = 2f;
    float colorAlphaValue;
    bool showFlag = true;

    /// <summary>
    /// Captured when the component is created, so the printed milliseconds count from then, not
    /// from the start of a fade.
    /// </summary>
    System.DateTime startTime = System.DateTime.Now;
    System.DateTime nowTime = System.DateTime.Now;
    System.TimeSpan timeSpanValue;
    void Start()
    {

    }

    void Update()
    {
        if (BGChangeFlag)
        {
            if (showFlag)
            {
                // Current alpha picks the rate: with deltaTime 0.02, alpha 0.2 becomes 0.2 + 0.8 ×
                // 0.02 = 0.216, while alpha 0.6 becomes 0.6 + 2 × 0.02 = 0.64.
                if (BGImage.color.a >= 0.5f)
                {
                    colorAlphaValue = BGImage.color.a + colorChangeValue2 * Time.deltaTime;
                }
                else
                {
                    colorAlphaValue = BGImage.color.a + colorChangeValue * Time.deltaTime;
                    // Logs only on the frame that first crosses 0.5, because from the next frame
                    // on the alpha is at least 0.5 and the other branch runs.
                    if (colorAlphaValue >= 0.5f)
                    {
                        nowTime = System.DateTime.Now;
                        timeSpanValue = nowTime - startTime;
                        print(string.Format("show0 time:{0}", timeSpanValue.TotalMilliseconds));
                    }
                }
                // Clamps any overshoot, for example 0.98 + 0.04 = 1.02 becomes 1, and ends the
                // fade.
                if (colorAlphaValue >= 1)
                {
                    colorAlphaValue = 1;
                    BGChangeFlag = false;
                    nowTime = System.DateTime.Now;
                    timeSpanValue = nowTime - startTime;
                    print(string.Format("show time:{0}", timeSpanValue.TotalMilliseconds));
                }
                BGImage.color = new Color(BGImage.color.r, BGImage.color.g, BGImage.color.b, colorAlphaValue);
                print(string.Format("show BGImage.color.a:{0},deltaTime:{1}", BGImage.color.a, Time.deltaTime));
            }
            else
            {
                // The hiding side mirrors showing: slow above 0.5, fast at or below it.
                if (BGImage.color.a <= 0.5f)
                {
                    colorAlphaValue = BGImage.color.a - colorChangeValue2 * Time.deltaTime;
                }
                else
                {
                    colorAlphaValue = BGImage.color.a - colorChangeValue * Time.deltaTime;
                    if (colorAlphaValue <= 0.5f)
                    {
                        nowTime = System.DateTime.Now;
                        timeSpanValue = nowTime - startTime;
                        print(string.Format("hide0 time:{0}", timeSpanValue.TotalMilliseconds));
                    }
                }
                // The alpha-0 color is written before the object is deactivated, so the image is
                // left fully transparent if it is shown again.
                if (colorAlphaValue <= 0)
                {
                    colorAlphaValue = 0;
                    BGChangeFlag = false;
                    BGImage.color = new Color(BGImage.color.r, BGImage.color.g, BGImage.color.b, colorAlphaValue);
                    print(string.Format("hide BGImage.color.a:{0},deltaTime:{1}", BGImage.color.a, Time.deltaTime));
                    BGImage.gameObject.SetActive(false);
                    nowTime = System.DateTime.Now;
                    timeSpanValue = nowTime - startTime;
                    print(string.Format("hide time:{0}", timeSpanValue.TotalMilliseconds));
                }
                else
                {
                    BGImage.color = new Color(BGImage.color.r, BGImage.color.g, BGImage.color.b, colorAlphaValue);
                    print(string.Format("hide BGImage.color.a:{0},deltaTime:{1}", BGImage.color.a, Time.deltaTime));
                }

            }
        }
    }
    /// <summary>
    /// Deletes every PlayerPrefs key, including GameInfo's progress keys; GameInfo's static fields
    /// were already loaded and keep their values until they are saved again or the game restarts.
    /// </summary>
    public void BtnClickTest()
    {
        PlayerPrefs.DeleteAll();
        print("DeleteAll Success");
    }
}
