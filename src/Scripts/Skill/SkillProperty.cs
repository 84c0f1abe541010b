/*
 * Turns a point setting into an amount. AddAbsolute returns the point itself, and
 * IncreasedToPercentOfPoint multiplies the target by it, so 0.2 on 150 gives 30.
 */
using System;
using UnityEngine;

[Serializable]
public struct PointHandlingType
{
    public enum HandleType
    {
        AddAbsolute,
        IncreasedToPercentOfPoint,
    }

    public HandleType handleType;
    public float point;

    public float GetAmount(float targetAmount)
    {
        float point = 0f;
        switch (handleType)
        {
            case HandleType.AddAbsolute:
                point = this.point;
                break;
            case HandleType.IncreasedToPercentOfPoint:
                point = targetAmount * this.point;
                break;
        }
        return point;
    }
}
