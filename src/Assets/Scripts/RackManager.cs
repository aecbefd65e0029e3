/*
 * Moves a rack while it touches a rotating gear, and stops it when that gear stops or leaves the
 * trigger. OnTriggerStay2D picks the powering gear, stores its rotation angle and which side of
 * the gear the rack is on, then sets moveFlag through ResetMoveFlag, which also keeps the shared
 * RackMoveSound set and RackMidManager control in step. FixedUpdate calls RackMove each physics
 * step while the game state is Normal. Mid-type racks move the shared midTypeMoveTran, and only
 * the rack holding RackMidManager control may move it.
 */
using UnityEngine;

public class RackManager : MonoBehaviour {

    //設定初始移動方向.
    [SerializeField] public RackMoveDir initDir;

    //設定是否為中間Type。是的話需另個Rack同時在Gear上才能移動.
    [SerializeField] public bool isMidType;
    //中間Type參考用Transform.
    [SerializeField] public Transform midTypeMoveTran;

    //Rack最終移動方向.
    private Vector2 moveDir = Vector2.zero;
    //Rack預計移動到哪個位置.
    private Vector2 toTargetPos = Vector2.zero;
    //Rack移動速度參數.
    private float moveValue = 0.5f;
    //Rack是否正在移動中.
    private bool moveFlag = false;
    //目前Rack啟動的Gear旋轉角度
    private float gearRotateAngle = 0f;
    //目前有在使用(起作用)的PowerObj.
    private GameObject powerObj;
    //Rack移動使用的Transform.
    private Transform moveTran;
    //Rack移動聲音控管Obj.
    private GameObject rackMoveSoundObj;

    /// <summary>
    /// Read by MoveSwitchManager to play its sound only while this rack is moving.
    /// </summary>
    public bool GetMoveFlag {get {return moveFlag;} }
    /// <summary>
    /// Holds the last step's direction; it stays Vector2.zero until RackMove first moves and is not
    /// cleared when the rack stops.
    /// </summary>
    public Vector2 GetMoveDir {get {return moveDir;} }

    private void Start ()
    {
        rackMoveSoundObj = GameObject.FindGameObjectWithTag("RackMoveSound");

        // A mid-type rack moves the shared midTypeMoveTran, so two racks can drive one object;
        // otherwise the rack moves itself.
        if (isMidType == true)
        {
            moveTran = midTypeMoveTran;
        }
        else
        {
            moveTran = gameObject.transform;
        }
    }

	private void FixedUpdate ()
    {
        // moveFlag is kept outside the Normal state, so movement resumes when the state returns to
        // Normal.
        if(moveFlag == true && GameInfo.nowGameState == GameInfo.GameState.Normal)
        {
            RackMove();
        }
	}

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Gear")
        {
            // Only one gear powers the rack at a time; other touching gears are ignored until
            // powerObj is released.
            if(powerObj == null)
            {
                if(collision.gameObject.GetComponent<GearManager>().GetRotateFlag == true)
                {
                    // Power gears always qualify; a free gear is skipped when its freeGearPowerObj
                    // is this rack.
                    if(collision.gameObject.GetComponent<GearManager>().gearType == GearType.power ||
                        collision.gameObject.GetComponent<GearManager>().freeGearPowerObj != gameObject)
                    {
                        ResetMoveFlag(true);
                        // RackMove uses only the sign of the angle; an angle of zero leaves
                        // moveFlag true but moves nothing.
                        gearRotateAngle = collision.gameObject.GetComponent<GearManager>().GetRotateAngle;
                        // Example: a horizontal rack at y = 2 over a gear at y = 0 gets
                        // Vector2.up, and a positive angle then moves it left.
                        toTargetPos = CheckRackToGearPosition(collision.gameObject.transform, initDir);
                        powerObj = collision.gameObject;

                        if(collision.gameObject.GetComponent<GearManager>().gearType == GearType.free)
                        {
                            collision.gameObject.GetComponent<GearManager>().ChangePassiveObjList(1, gameObject);
                        }
                    }
                }
            }
            else
            {
                // Only the gear that powers the rack can stop it, and only once that gear stops
                // rotating.
                if(powerObj == collision.gameObject)
                {
                    if(collision.gameObject.GetComponent<GearManager>().GetRotateFlag == false)
                    {
                        ResetMoveFlag(false);
                        powerObj = null;

                        if (collision.gameObject.GetComponent<GearManager>().gearType == GearType.free)
                        {
                            collision.gameObject.GetComponent<GearManager>().ChangePassiveObjList(2, gameObject);
                        }
                    }
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        switch (collision.gameObject.tag)
        {
            // Leaving the powering gear's trigger stops the rack even if the gear still rotates.
            case "Gear":

                if(collision.gameObject == powerObj)
                {
                    ResetMoveFlag(false);
                    powerObj = null;

                    if (collision.gameObject.GetComponent<GearManager>().gearType == GearType.free)
                    {
                        collision.gameObject.GetComponent<GearManager>().ChangePassiveObjList(2, gameObject);
                    }
                }
                break;            
            
            case "Rack":

                if(collision.gameObject == powerObj)
                {
                    ResetMoveFlag(false);
                    powerObj = null;
                }
                break;
        }
    }

    /// <summary>
    /// Any non-trigger contact with another Rack fails the level.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Rack")
        {
            LevelManager.GetLevelManagerObj.GameFail();
        }
    }

    //重設移動狀態.
    private void ResetMoveFlag(bool flag)
    {
        moveFlag = flag;

        // Each start adds the rack to the shared sound set and each stop removes it, so the sound
        // plays while any rack moves.
        if(moveFlag == true)
        {
            if (rackMoveSoundObj != null)
            {
                rackMoveSoundObj.GetComponent<RackMoveSound>().AddMovingRack(gameObject);
            }
        }
        else
        {
            if (rackMoveSoundObj != null)
            {
                rackMoveSoundObj.GetComponent<RackMoveSound>().RemoveMovingRack(gameObject);
            }


            // Stopping releases control of the shared mid transform, letting another rack on it
            // move.
            if (isMidType == true)
            {
                moveTran.gameObject.GetComponent<RackMidManager>().MidRackStop(gameObject);
            }
        }
    }

    //物件移動.
    private void RackMove()
    {

        // The first mid rack to ask takes control; any other rack returns here each step until
        // control is released.
        if (isMidType == true)
        {
            if(moveTran.gameObject.GetComponent<RackMidManager>().RackCanMove(gameObject) == false)
            {
                return;
            }
        }


        // A positive angle moves the rack left above the gear, right below, down on the left and
        // up on the right, as a counterclockwise rim would; a negative angle reverses each.
        if (toTargetPos == Vector2.up)
        {
            if (gearRotateAngle > 0)
            {
                // Step size is moveValue times Time.deltaTime, which in FixedUpdate is the fixed
                // timestep; at 0.02 s that is 0.01 units per step.
                moveTran.position = new Vector3(moveTran.position.x - moveValue * Time.deltaTime, moveTran.position.y, moveTran.position.z);
                moveDir = Vector2.left;
            }
            else if(gearRotateAngle < 0)
            {
                moveTran.position = new Vector3(moveTran.position.x + moveValue * Time.deltaTime, moveTran.position.y, moveTran.position.z);
                moveDir = Vector2.right;
            }
        }
        else if (toTargetPos == Vector2.down)
        {
            if (gearRotateAngle > 0)
            {
                moveTran.position = new Vector3(moveTran.position.x + moveValue * Time.deltaTime, moveTran.position.y, moveTran.position.z);
                moveDir = Vector2.right;
            }
            else if (gearRotateAngle < 0)
            {
                moveTran.position = new Vector3(moveTran.position.x - moveValue * Time.deltaTime, moveTran.position.y, moveTran.position.z);
                moveDir = Vector2.left;
            }
        }
        else if (toTargetPos == Vector2.left)
        {
            if (gearRotateAngle > 0)
            {
                moveTran.position = new Vector3(moveTran.position.x, moveTran.position.y - moveValue * Time.deltaTime, moveTran.position.z);
                moveDir = Vector2.down;
            }
            else if (gearRotateAngle < 0)
            {
                moveTran.position = new Vector3(moveTran.position.x, moveTran.position.y + moveValue * Time.deltaTime, moveTran.position.z);
                moveDir = Vector2.up;
            }
        }
        else if(toTargetPos == Vector2.right)
        {
            if (gearRotateAngle > 0)
            {
                moveTran.position = new Vector3(moveTran.position.x, moveTran.position.y + moveValue * Time.deltaTime, moveTran.position.z);
                moveDir = Vector2.up;
            }
            else if (gearRotateAngle < 0)
            {
                moveTran.position = new Vector3(moveTran.position.x, moveTran.position.y - moveValue * Time.deltaTime, moveTran.position.z);
                moveDir = Vector2.down;
            }
        }
        else
        {
            // toTargetPos is Vector2.zero here when initDir matched neither case in
            // CheckRackToGearPosition.
            print(string.Format("[Error]RackManager RackMove toTargetPos:{0}", toTargetPos));
        }
    }

    //確認Rack要移動的方向.
    private Vector2 CheckRackToGearPosition(Transform targetTran, RackMoveDir selfDir)
    {
        Vector2 rtnV2 = Vector2.zero;

        switch (selfDir)
        {
            case RackMoveDir.horizontal:

                // Equal heights fall to Vector2.down; for vertical racks, equal x gives
                // Vector2.left.
                if(transform.position.y > targetTran.position.y)
                {
                    rtnV2 = Vector2.up;
                }
                else
                {
                    rtnV2 = Vector2.down;
                }
                break;            
            
            case RackMoveDir.vertical:
                
                if(transform.position.x > targetTran.position.x)
                {
                    rtnV2 = Vector2.right;
                }
                else
                {
                    rtnV2 = Vector2.left;
                }
                break;
        }

        return rtnV2;
    }
}
