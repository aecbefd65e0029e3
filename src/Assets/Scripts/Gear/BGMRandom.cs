/*
 * Plays two music layers on two AudioSources. Init sets the long clip on the first source and
 * starts it. A repeating check then starts a randomly chosen clip on the second source each time
 * that source falls silent. Init has to run before the first repeating check, one second after
 * Start, or randomBGMSource is still null. BGMManager satisfies this by calling Init right after
 * Instantiate, before this object's Start runs.
 */
using UnityEngine;
using System;

public class BGMRandom : MonoBehaviour {

    public AudioClip BGMLongSound;
    public AudioClip[] BGMRandomSoundArr;

    AudioSource longBGMSource;
    AudioSource randomBGMSource;
    /// <summary>
    /// Cached from the array length in Start; both selection methods use it as the exclusive upper
    /// bound.
    /// </summary>
    int randomBGMCount;

    int randomBGMIndex;

    // Use this for initialization
    void Start ()
    {
        randomBGMCount = BGMRandomSoundArr.Length;
        // The method is looked up by this exact name string; the first call comes after 1 second,
        // then one every 2 seconds.
        InvokeRepeating("CheckRandomSourceState", 1,2);
    }

    public void Init(AudioSource longBGMSourceObj ,AudioSource randomBGMSourceObj)
    {
        longBGMSource = longBGMSourceObj;
        randomBGMSource = randomBGMSourceObj;

        longBGMSource.clip = BGMLongSound;
        longBGMSource.Play();
    }

    // Update is called once per frame
    void Update () {
    }

    void CheckRandomSourceState()
    {
        // A new clip starts only when the previous one has ended, so clips are never cut off, but
        // up to 2 seconds of silence can pass between them.
        if (!randomBGMSource.isPlaying)
        {
            RandomBGMUpdateByRandom();
        }
    }

    void RandomBGMUpdateByIndex()
    {
        try
        {
            // randomBGMIndex holds the next clip to play; when it reaches the count it resets to 0
            // and plays clip 0 without advancing.
            if (randomBGMIndex < randomBGMCount)
            {
                randomBGMSource.clip = BGMRandomSoundArr[randomBGMIndex];
                randomBGMIndex++;
            }
            else
            {
                randomBGMIndex = 0;
                randomBGMSource.clip = BGMRandomSoundArr[randomBGMIndex];
            }
            randomBGMSource.Play();
        }
        catch (Exception ex)
        {
            print(string.Format("[Exception]BGMRandom RandomBGMUpdateByIndex ex:{0}", ex.Message));
        }
    }
    void RandomBGMUpdateByRandom()
    {
        try
        {
            // Picks an index from 0 to count − 1. With an empty array the indexing throws, and the
            // catch only logs the error.
            randomBGMIndex = UnityEngine.Random.Range(0, randomBGMCount);
            randomBGMSource.clip = BGMRandomSoundArr[randomBGMIndex];
            randomBGMSource.Play();
        }
        catch (Exception ex)
        {
            print(string.Format("[Exception]BGMRandom RandomBGMUpdateByRandom ex:{0}", ex.Message));
        }
    }
}
