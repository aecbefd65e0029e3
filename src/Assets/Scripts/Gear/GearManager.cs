/*
 * Controls one gear. A power gear starts turning when clicked. A free gear starts turning while it
 * overlaps a turning gear or a moving rack, and stops when that driver stops or the two separate.
 * The sign of rotateAngle is the direction: positive turns counter-clockwise around z, and free
 * gears get the opposite sign of a driving gear, or a sign derived from the rack's direction and
 * side. freeGearPowerObj holds the single current driver. passiveObjList holds the free gears this
 * gear is driving, so it never takes one of them as its own driver. Rotation is applied in
 * FixedUpdate only while the game state is Normal.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GearManager : MonoBehaviour
{

    /// <summary>
    /// Rotation speeds in degrees per second: big gears turn at 45, small gears at 90.
    /// </summary>
    const float bigRotateAngle = 45;
    const float smallRotateAngle = 90;
    //旋转速度
    float rotateAngle;
    [HideInInspector]
    public bool rotateFlag = false;
    public GearType gearType;
    public GearSize gearSize;

    public bool powerGearClockWiseFlag = false;
    [HideInInspector]
    public GameObject freeGearPowerObj;
    public AudioClip[] audioClipArr;

    [HideInInspector]
    public List<GameObject> passiveObjList = new List<GameObject>();

    public float GetRotateAngle
    {
        get
        {
            return rotateAngle;
        }
    }
    public bool GetRotateFlag
    {
        get
        {
            return rotateFlag;
        }
    }

    // Use this for initialization
    void Start ()
    {
        // For power gears, powerGearClockWiseFlag selects a negative (clockwise) angle; free gears
        // start positive until a driver sets their sign.
        switch (gearSize)
        {
            case GearSize.small:
                if (gearType == GearType.power)
                {
                    rotateAngle = powerGearClockWiseFlag ? -smallRotateAngle : smallRotateAngle;
                }
                else
                {
                    rotateAngle = smallRotateAngle;
                }
                break;
            case GearSize.big:
                if (gearType == GearType.power)
                {
                    rotateAngle = powerGearClockWiseFlag ? -bigRotateAngle : bigRotateAngle;
                }
                else
                {
                    rotateAngle = bigRotateAngle;
                }
                break;
        }
    }

    private void FixedUpdate()
    {
        // Runs on the physics step, so a non-Normal game state pauses rotation without clearing
        // rotateFlag.
        if (rotateFlag && GameInfo.nowGameState == GameInfo.GameState.Normal)
        {
            Rotate();
        }
    }
    /// <summary>
    /// Pressing a power gear that is not turning plays clip 0; the AudioSource and at least two
    /// clips are required.
    /// </summary>
    private void OnMouseDown()
    {
        if (gearType == GearType.power && !rotateFlag)
        {
            if(GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Stop();
            }
            GetComponent<AudioSource>().clip = audioClipArr[0];
            GetComponent<AudioSource>().Play();
        }
    }
    private void OnMouseUpAsButton()
    {
        // OnMouseUpAsButton fires only when the release happens over the same collider. Here it
        // starts rotation and plays clip 1; once turning, further clicks are ignored, and only
        // ResetGear(false) stops the gear.
        if (gearType == GearType.power && !rotateFlag)
        {
            ResetGear(true);
            if (GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Stop();
            }
            GetComponent<AudioSource>().clip = audioClipArr[1];
            GetComponent<AudioSource>().Play();
        }
    }

    public void ResetGear(bool flag)
    {
        rotateFlag = flag;
    }
    #region Rotate
    public void Rotate()
    {
        // Example: a small gear with fixedDeltaTime 0.02 turns 90 × 0.02 = 1.8 degrees per physics
        // step.
        transform.Rotate(0, 0, rotateAngle * Time.fixedDeltaTime, Space.Self);
    }
    #endregion
    /// <summary>
    /// Called every physics step while overlapping, so a free gear reacts as soon as its neighbour
    /// starts or stops turning.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision)
    {
        if (gearType == GearType.free)
        {
            switch (collision.gameObject.tag)
            {
                case "Gear":
                    if (freeGearPowerObj == null)
                    {
                        // The neighbour must be turning and must not be a gear this one drives;
                        // the sign is taken opposite to the neighbour's, so +90 there gives a
                        // negative angle here.
                        if (collision.gameObject.GetComponent<GearManager>().GetRotateFlag &&
                            !passiveObjList.Contains(collision.gameObject))
                        {
                            if (collision.gameObject.GetComponent<GearManager>().rotateAngle > 0)
                            {
                                rotateAngle = Mathf.Abs(rotateAngle) * -1;
                            }
                            else
                            {
                                rotateAngle = Mathf.Abs(rotateAngle);
                            }
                            ResetGear(true);
                            freeGearPowerObj = collision.gameObject;
                            // Registers with a free driver so that gear will not adopt this one as
                            // its own driver while this one is driven by it.
                            if (collision.gameObject.GetComponent<GearManager>().gearType == GearType.free)
                            {
                                collision.gameObject.GetComponent<GearManager>().ChangePassiveObjList(1, gameObject);
                            }
                        }
                    }
                    else if(collision.gameObject == freeGearPowerObj && !collision.gameObject.GetComponent<GearManager>().GetRotateFlag)
                    {
                        // The driver has stopped, so this gear stops and removes itself from the
                        // driver's passive list.
                        ResetGear(false);
                        freeGearPowerObj = null;
                        if (collision.gameObject.GetComponent<GearManager>().gearType == GearType.free)
                        {
                            collision.gameObject.GetComponent<GearManager>().ChangePassiveObjList(2, gameObject);
                        }
                    }
                    break;
                case "Rack":
                    if (freeGearPowerObj == null)
                    {
                        // Because && short-circuits, CheckGearToRackPosition runs last and changes
                        // the sign only when the rack is moving and is not already in the list.
                        if (collision.gameObject.GetComponent<RackManager>().GetMoveFlag &&
                            !passiveObjList.Contains(collision.gameObject) &&
                            CheckGearToRackPosition(collision.gameObject.transform,collision.gameObject.GetComponent<RackManager>().GetMoveDir))
                        {
                            ResetGear(true);
                            freeGearPowerObj = collision.gameObject;
                        }
                    }
                    else if (collision.gameObject == freeGearPowerObj && !collision.gameObject.GetComponent<RackManager>().GetMoveFlag)
                    {
                        ResetGear(false);
                        freeGearPowerObj = null;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Type 1 adds the object if absent, type 2 removes it if present, and any other value does
    /// nothing.
    /// </summary>
    public void ChangePassiveObjList(int type, GameObject obj)
    {
        switch (type)
        {
            case 1:
                if (!passiveObjList.Contains(obj))
                {
                    passiveObjList.Add(obj);
                }
                break;
            case 2:
                if (passiveObjList.Contains(obj))
                {
                    passiveObjList.Remove(obj);
                }
                break;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (gearType == GearType.free)
        {
            switch (collision.gameObject.tag)
            {
                case "Gear":
                case "Rack":
                    // Only leaving the current driver stops the gear; other objects leaving are
                    // ignored.
                    if (collision.gameObject == freeGearPowerObj)
                    {
                        ResetGear(false);
                        freeGearPowerObj = null;
                        if (collision.gameObject.tag == "Gear" && collision.gameObject.GetComponent<GearManager>().gearType == GearType.free)
                        {
                            collision.gameObject.GetComponent<GearManager>().ChangePassiveObjList(2, gameObject);
                        }
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Sets the sign from the rack's direction and which side of the gear it is on. A rack moving
    /// up on the gear's right gives a positive angle, and a rack moving left above it also gives
    /// positive. Any direction other than the four unit vectors leaves the angle unchanged, logs an
    /// error and returns false.
    /// </summary>
    bool CheckGearToRackPosition(Transform targetTran,Vector2 rackMoveDir)
    {
        bool flag = true;
        if (rackMoveDir == Vector2.up)
        {
            if (targetTran.position.x > transform.position.x)
            {
                rotateAngle = Mathf.Abs(rotateAngle);
            }
            else
            {
                rotateAngle = Mathf.Abs(rotateAngle) * -1;
            }
        }
        else if (rackMoveDir == Vector2.down)
        {
            if (targetTran.position.x > transform.position.x)
            {
                rotateAngle = Mathf.Abs(rotateAngle) * -1;
            }
            else
            {
                rotateAngle = Mathf.Abs(rotateAngle);
            }
        }
        else if (rackMoveDir == Vector2.left)
        {
            if (targetTran.position.y > transform.position.y)
            {
                rotateAngle = Mathf.Abs(rotateAngle);
            }
            else
            {
                rotateAngle = Mathf.Abs(rotateAngle) * -1;
            }
        }
        else if (rackMoveDir == Vector2.right)
        {
            if (targetTran.position.y > transform.position.y)
            {
                rotateAngle = Mathf.Abs(rotateAngle) * -1;
            }
            else
            {
                rotateAngle = Mathf.Abs(rotateAngle);
            }
        }
        else
        {
            flag = false;
            print(string.Format("[Error]GearManager CheckGearToRackPosition rackMoveDir:{0}", rackMoveDir));
        }
        return flag;
    }
}
