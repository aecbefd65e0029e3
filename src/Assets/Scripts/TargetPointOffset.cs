/*
 * Acts as a snap target for pieces. While a collider tagged "MoveKey" overlaps this trigger and
 * sits elsewhere, it is moved onto this object's position. The first such snap invokes the
 * registered callback with true and plays this object's AudioSource. getPointFlag is never reset,
 * so that happens at most once per component. InitTargetPoint adds callbacks with +=, so
 * registering the same one twice makes it run twice.
 */
using UnityEngine;
/// <summary>
/// 对应的目标节点位置偏移,指定弹珠放置的位置
/// </summary>
public class TargetPointOffset : MonoBehaviour {

    public GameObjectStateChange onSwitchGetPoint;

    private bool getPointFlag;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// 进入触发器
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerStay2D(Collider2D collision)
    {
        // The position check stops the snap from repeating on every physics step once the piece is
        // already in place.
        if (collision.gameObject.tag == "MoveKey"
            && collision.gameObject.transform.position != this.transform.position)
        {
			collision.gameObject.transform.position = this.transform.position;
            if (!getPointFlag)
            {
                onSwitchGetPoint(gameObject, true);
                getPointFlag = true;
				gameObject.GetComponent<AudioSource>().Play();
            }
        }
    }

    public void InitTargetPoint(GameObjectStateChange getPoint) {
        onSwitchGetPoint += getPoint;
    }
}
