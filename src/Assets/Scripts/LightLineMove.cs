/*
 * Moves a light line toward the midpoint between itself and targetTran once DoLineMove starts it,
 * then sets a finish flag and calls the stored FinishMove.
 */
using UnityEngine;

public class LightLineMove : MonoBehaviour
{
    public Transform targetTran;

    Vector2 tarPos = Vector2.zero;

    bool lineMoveFlag = false;

    public delegate void FinishMove();
    FinishMove onFinishMove;

    bool lineMoveFinishFlag = false;

    public bool GetLineMoveFinishFlag
    {
        get { return lineMoveFinishFlag; }
    }

    private void Start()
    {
        // The midpoint is fixed at Start; later moves of targetTran do not change it.
        tarPos = new Vector2((targetTran.position.x + transform.position.x) / 2, (targetTran.position.y + transform.position.y) / 2);
    }

    private void FixedUpdate()
    {
        if (lineMoveFlag)
        {
            if (Vector2.Distance(transform.position, tarPos) > 0.01f)
            {
                // Each physics step covers 5% of the remaining gap, so the line eases in and stops
                // at the 0.01 cutoff.
                transform.position = Vector2.Lerp(transform.position, tarPos, 0.05f);
            }
            else
            {
                lineMoveFlag = false;

                LineMoveFinish();
            }
        }
    }

    public void DoLineMove(bool flag, FinishMove finishMove)
    {
        lineMoveFlag = flag;

        onFinishMove = finishMove;
    }

    public void LineMoveFinish()
    {
        lineMoveFinishFlag = true;

        if (onFinishMove != null)
        {
            onFinishMove();
        }
    }
}
