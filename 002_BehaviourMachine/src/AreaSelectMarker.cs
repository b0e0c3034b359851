/*
 * Moves a marker over a map and scrolls the parent map texture the opposite way. AddMove starts a
 * move at once when nothing is queued and no tween runs; otherwise it drops the queued point. In
 * both cases it clamps the point and queues it. When the marker's tween ends, iTween calls
 * OnFinishMove, which starts the queued point and removes it, so an immediate move is followed by
 * a second move to the clamped copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaSelectMarker : MonoBehaviour
{

    /// <summary>
    /// Holds at most one point, because AddMove either finds it empty or clears it before adding.
    /// </summary>
    List<Vector3> stackMovePoint = new List<Vector3>();

    /// <summary>
    /// Bounds applied only to the queued copy of a point; for example a point with y 600 is queued
    /// with y 544.
    /// </summary>
    public int maxTop = 544;
    public int maxBottum = -384;
    public int maxRight = 544;
    public int maxLeft = -832;

    // Use this for initialization
    void Start()
    {

    }

    public void AddMove(Vector3 point)
    {
        iTween tween = this.GetComponent<iTween>();

        // A tween component that exists but is not running counts as idle.
        bool isMove = tween && tween.isRunning;
        
        if (stackMovePoint.Count < 1 && !isMove)
        {
            StartMoveAction(point);
        }
        else
        {
            stackMovePoint.Clear();
        }

        // 移動範囲を超えたら
        if (point.y > maxTop)
        {
            point.y = maxTop;
        }
        else if (point.y < maxBottum)
        {
            point.y = maxBottum;
        }

        if (point.x > maxRight)
        {
            point.x = maxRight;
        }
        else if (point.x < maxLeft)
        {
            point.x = maxLeft;
        }

        stackMovePoint.Add(point);
    }

    public void StartMoveAction(Vector3 point)
    {

        // The oncomplete name is how the chain continues: iTween invokes OnFinishMove on this
        // object when the marker arrives.
        iTween.MoveTo(this.gameObject, iTween.Hash("x", point.x, "y", point.y, "islocal", true, "time", 0.5f, "oncomplete", "OnFinishMove", "easetype", iTween.EaseType.easeInOutQuad));

        // The map moves against the marker, so a marker target of (100, -50) gives a map target of
        // (-100, 50).
        Vector3 mapPoint = point * -1;

        UITexture texture = this.gameObject.transform.parent.gameObject.GetComponent<UITexture>();

        // Limits are half the absolute left and bottom edges of the parent texture's drawing area;
        // a left edge at -1000 keeps the map x within -500..500.
        int maxXSize = (int)(Mathf.Abs(texture.drawingDimensions.x) / 2);
        int maxYSize = (int)(Mathf.Abs(texture.drawingDimensions.y) / 2);

        if (mapPoint.x > maxXSize)
        {
            mapPoint.x = maxXSize;
        }
        else if (mapPoint.x < maxXSize * -1)
        {
            mapPoint.x = maxXSize * -1;
        }

        if (mapPoint.y > maxYSize)
        {
            mapPoint.y = maxYSize;
        }
        else if (mapPoint.y < maxYSize * -1)
        {
            mapPoint.y = maxYSize * -1;
        }

        iTween.MoveTo(this.gameObject.transform.parent.gameObject, iTween.Hash("x", mapPoint.x, "y", mapPoint.y, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
    }

    public void OnFinishMove()
    {
        if (stackMovePoint.Count > 0)
        {
            StartMoveAction(stackMovePoint[0]);
            // StartMoveAction does not touch the queue, so removing after starting takes out the
            // same point that was started.
            stackMovePoint.RemoveAt(0);
        }
    }



}
