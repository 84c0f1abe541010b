/*
 * The six unit steps in cube coordinates to a hexagon's neighbors; each step sums to zero.
 */
using UnityEngine;

public struct HexagonCoordiates
{
    public static Vector3[] NeighborDirectionNormal = new Vector3[]
    {
        new Vector3(1, 0, -1),
        new Vector3(1, -1, 0),
        new Vector3(0, -1, 1),

        new Vector3(-1, 0, 1),
        new Vector3(-1, 1, 0),
        new Vector3(0, 1, -1),
    };
}
