/*
 * Turns one light on once all its switches are closed: each switch's TargetPointOffset reports
 * through SwitchGetPoint, and when every tracked switch is closed the light lines are shown and
 * moved. As each line finishes it calls LightLineMoveFinish, and only when all lines are done is
 * the light reported on through the callback that InitLight stored, which LevelManager supplies.
 */
using UnityEngine;

public class LightManager : MonoBehaviour
{
    private GameObjectStateChange lightStateChange;

    public GameObject [] allMoveSwitchObj;
    /// <summary>
    /// Parallel to allMoveSwitchObj by index; a null slot keeps a default entry whose flag stays
    /// false.
    /// </summary>
    private MoveSwitchInfo[] allMoveSwitch;

    public GameObject[] allLightLine;

    private void Start()
    {
        if (allMoveSwitchObj.Length > 0)
        {
            allMoveSwitch = new MoveSwitchInfo[allMoveSwitchObj.Length];

            for (int i = 0; i < allMoveSwitchObj.Length; i++)
            {
                if (allMoveSwitchObj[i] != null)
                {
                    allMoveSwitchObj[i].GetComponent<TargetPointOffset>().InitTargetPoint(SwitchGetPoint);
                    MoveSwitchInfo allSwitchTemp = new MoveSwitchInfo();
                    allSwitchTemp.switchObj = allMoveSwitchObj[i];
                    allSwitchTemp.objCloseFlag = false;

                    allMoveSwitch[i] = allSwitchTemp;
                }
                else
                {
                    print(string.Format("[Error]LightManager allMoveSwitchObj is null,index:{0}", i));
                }
            }
        }
    }

    /// <summary>
    /// 开关开启
    /// </summary>
    private void SwitchGetPoint(GameObject targetObj, bool flag)
    {
        // Updates the reporting switch, then requires every flag to be true; e.g. with two
        // switches, closing one leaves the other false, so nothing happens until the second closes
        // too.
        bool allSwitchCloseFlag = true;
        for (int i = 0; i < allMoveSwitch.Length; i++)
        {
            if (allMoveSwitch[i].switchObj == targetObj)
            {
                allMoveSwitch[i].objCloseFlag = flag;
            }

            if (!allMoveSwitch[i].objCloseFlag)
            {
                allSwitchCloseFlag = false;
            }
        }

        if (allSwitchCloseFlag)
        {
            foreach (GameObject item in allLightLine)
            {
                if (item != null)
                {
                    item.SetActive(true);
                    item.GetComponent<LightLineMove>().DoLineMove(true, LightLineMoveFinish);
                }

            }
        }
    }

    public void InitLight(GameObjectStateChange stateChange)
    {
        lightStateChange = stateChange;
    }

    /// <summary>
    /// Called by every line as it finishes; null lines are skipped, so the last line to finish is
    /// the one that reports the light on.
    /// </summary>
    public void LightLineMoveFinish()
    {
        bool allLineMoveFinishFlag = true;

        foreach (GameObject item in allLightLine)
        {
            if(item != null)
            {
                if(!item.GetComponent<LightLineMove>().GetLineMoveFinishFlag)
                {
                    allLineMoveFinishFlag = false;
                    break;
                }
            }
        }

        if (allLineMoveFinishFlag)
        {
            lightStateChange(this.gameObject, true);
        }
    }

    /// <summary>
    /// 开关信息
    /// </summary>
    public struct MoveSwitchInfo
    {
        public GameObject switchObj;
        public bool objCloseFlag;
    }
}
