/*
 * Keeps the move sound playing while at least one rack is registered as moving, using
 * allMovingRack as a set that RackManager adds to and removes from. Outside the Normal state the
 * sound is stopped and the set emptied every frame and on every call.
 */
using System.Collections.Generic;
using UnityEngine;

public class RackMoveSound : MonoBehaviour {

    private List<GameObject> allMovingRack = new List<GameObject>();

	private void Update ()
    {
		if(GameInfo.nowGameState != GameInfo.GameState.Normal)
        {           
            if(GetComponent<AudioSource>().isPlaying == true)
            {
                GetComponent<AudioSource>().Stop();
            }

            allMovingRack.Clear();
        }
	}

    public void AddMovingRack(GameObject rackObj)
    {
        if (GameInfo.nowGameState != GameInfo.GameState.Normal)
        {
            if (GetComponent<AudioSource>().isPlaying == true)
            {
                GetComponent<AudioSource>().Stop();
            }

            allMovingRack.Clear();

            return;
        }


        // The Contains check keeps each rack once, so one RemoveMovingRack call is enough to drop
        // it.
        if (allMovingRack.Contains(rackObj) == false)
        {
            allMovingRack.Add(rackObj);
        }

        if (allMovingRack.Count > 0 && GetComponent<AudioSource>().isPlaying == false)
        {
            GetComponent<AudioSource>().Play();
        }
    }

    public void RemoveMovingRack(GameObject rackObj)
    {
        if (GameInfo.nowGameState != GameInfo.GameState.Normal)
        {
            if (GetComponent<AudioSource>().isPlaying == true)
            {
                GetComponent<AudioSource>().Stop();
            }

            allMovingRack.Clear();

            return;
        }

        if (allMovingRack.Contains(rackObj) == true)
        {
            allMovingRack.Remove(rackObj);
        }

        // Stops only after the last rack leaves; with two racks moving, stopping one keeps the
        // sound playing.
        if (allMovingRack.Count <= 0 && GetComponent<AudioSource>().isPlaying == true)
        {
            GetComponent<AudioSource>().Stop();
        }
    }

}
