/*
 * Exposes event points for display, capping any value above 999,999,999 at that limit.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserEventPoints : BaseTUserEventPoints
{
    public static readonly int maxDisplayPoint = 999999999;
    public int displaypoints
    {
        get
        {
            // Values at or below the limit, including negatives, pass through unchanged.
            if (points <= maxDisplayPoint )
            {
                return points;
            }
            return maxDisplayPoint;
        }
    }
}
