/*
 * Lights up the first time a collider tagged LightLine stays in its trigger: it plays its sound if
 * idle, shrinks to 0.4 scale and shows the lit sprite; the flag makes this happen once.
 */
using UnityEngine;

public class LightMidManager : MonoBehaviour
{
    public Sprite lightClosed;
    public Sprite lightOpend;

    private bool lightOpenFlag = false;

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "LightLine" && !lightOpenFlag)
        {
            if (!GetComponent<AudioSource>().isPlaying)//开启音效
            {
                GetComponent<AudioSource>().Play();
            }

            lightOpenFlag = true;
            transform.localScale = new Vector3(0.4f, 0.4f, 1.0f);
            GetComponent<SpriteRenderer>().sprite = lightOpend;
        }
    }
}
