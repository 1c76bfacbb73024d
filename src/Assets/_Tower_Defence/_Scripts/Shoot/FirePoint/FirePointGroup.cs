/*
 * An ordered list of fire points fetched by index; an index outside the list throws.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FirePointGroup
{
    public List<FirePoint> points;

    public FirePoint GetPoint(int index)
    {
        return points[index];
    }
}
