/*
 * After a 0.1 second delay, chooses one of two background-music prefabs from Resources. It
 * instantiates the chosen prefab as an object that survives scene loads and passes it the two
 * scene AudioSources, so its BGMRandom component can start playback. Players whose highest
 * unlocked level is 10 or less always get BGMObj0; above that the choice is random.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class BGMManager : MonoBehaviour {

    public AudioSource longBGMSource;
    public AudioSource randomBGMSource;

    private GameObject targetBGMSoundObj;

    private const int longBGMCount = 2;

    private int longBGMIndex;
    void Start ()
    {
        StartCoroutine(WaitForLoadBGMObj(0.1f));
    }

    IEnumerator WaitForLoadBGMObj(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (GameInfo.playerMaxActivedLevelValue <= 10)
        {
            longBGMIndex = 0;
        }
        else
        {
            // The int overload of Random.Range excludes its upper bound, so this yields 0 or 1.
            longBGMIndex = UnityEngine.Random.Range(0, longBGMCount);   //开0、1
        }
        targetBGMSoundObj = longBGMIndex == 0 ? Resources.Load<GameObject>("BGMObj0") : Resources.Load<GameObject>("BGMObj1");
        if (targetBGMSoundObj != null)
        {
            GameObject obj = Instantiate(targetBGMSoundObj);
            obj.name = "BGMRandomObj";
            DontDestroyOnLoad(obj);
            // The prefab must carry a BGMRandom component, otherwise GetComponent returns null and
            // this call throws.
            obj.GetComponent<BGMRandom>().Init(longBGMSource, randomBGMSource);
        }
    }
}
