/*
 * Moves a box between its selected and not-selected local positions. moveTo lerps from wherever
 * the box currently sits over one second, while getOutOfTheWay jumps straight there without
 * animating.
 */
using UnityEngine;
using Ellavex;

public class PrizeBox : MonoBehaviour
{
    public Vector3 selectedPos;
    public Vector3 notSelectedPos;

    public void moveToSelected()
    {
        moveTo(selectedPos);
    }

    public void moveToNotSelected()
    {
        moveTo(notSelectedPos);
    }

    public void getOutOfTheWay()
    {
        transform.localPosition = notSelectedPos;
    }


    public void moveTo(Vector3 endPos)
    {
        Vector3 startPos = transform.localPosition;
        AnimationHelper.lerpMe(this, 1f, (lerpValue) =>
        {
            transform.localPosition = Vector3.Lerp(startPos, endPos, lerpValue);
        });
    }
}
