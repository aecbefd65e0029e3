/*
 * Plays the win or fail clip on this object's AudioSource, with element 0 as fail and element 1 as
 * win. A call whose outcome differs from the last one stops the clip that is playing. A call with
 * the same outcome while the clip still plays does nothing, so the clip is not restarted.
 */
using UnityEngine;

public class WinOrFailSoundManager : MonoBehaviour {

    //0.failClip 1.winClip
    public AudioClip[] winOrFailClipArr;

    private bool lastWinFlag = false;

	// Use this for initialization
	void Start () {
		
	}

    public void PlayFailOrWinAudio(bool winFlag)
    {
        if(GetComponent<AudioSource>().isPlaying)
        {
            if (lastWinFlag != winFlag)
            {
                //上次设置的winFlag和这次不一样立马停止上次的播放，准备播放目前的胜利或者失败的音效
                GetComponent<AudioSource>().Stop();
            }
        }
        // Recorded before the play check, so the next call compares against this outcome.
        lastWinFlag = winFlag;
        
        if (!GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().clip = winFlag ? winOrFailClipArr[1] : winOrFailClipArr[0];
            GetComponent<AudioSource>().Play();
        }
    }
}
