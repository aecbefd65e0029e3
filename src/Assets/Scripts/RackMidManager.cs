/*
 * Grants one rack at a time the right to move a shared transform: the first caller of RackCanMove
 * holds control until that same rack calls MidRackStop.
 */
using UnityEngine;

public class RackMidManager : MonoBehaviour
{
    //移動控制權Obj。只有此Obj能夠移動.
    private GameObject moveControlObj;

    public bool RackCanMove(GameObject obj)
    {
        bool ableToMove = false;

        if(moveControlObj == null || moveControlObj == obj)
        {
            moveControlObj = obj;
            ableToMove = true;
        }

        return ableToMove;
    }

    //當移動Obj是目前控制Obj時，停止時需釋出控制權.
    public void MidRackStop(GameObject obj)
    {
        if(moveControlObj == obj)
        {
            print(string.Format("MidRackStop name:{0}",obj.name));
            moveControlObj = null;
        }
    }
}
