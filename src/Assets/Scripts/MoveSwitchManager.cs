/*
 * Plays this object's AudioSource the first time a moving Rack stays in contact with it;
 * audioPlayFlag is never cleared, so it plays once.
 */
using UnityEngine;

public class MoveSwitchManager: MonoBehaviour {

    private bool audioPlayFlag;

	private void Start ()
    {
		
	}

    private void Update ()
    {
		
	}

    private void OnCollisionStay2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Rack" && audioPlayFlag == false && collision.gameObject.GetComponent<RackManager>().GetMoveFlag == true)
        {
            audioPlayFlag = true;

            gameObject.GetComponent<AudioSource>().Play();
        }
    }
}
