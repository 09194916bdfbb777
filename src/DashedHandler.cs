/*
 * Finds the centre of each separate dash in a sprite and orders the centres into a chain.
 * getDashedPositionFromSprite adds a temporary PolygonCollider2D so Unity traces the sprite into
 * outline paths, takes each path's mean point in world space, and removes the collider. It then
 * builds the order greedily from the first centre: each step prefers the nearest remaining point
 * within 15 degrees of the current heading, or else the nearest remaining point. fixDegree and Dis
 * support that search.
 */
using UnityEngine;
using System.Collections.Generic;

public class DashedHandler : MonoBehaviour
{

    public static Vector2[] getDashedPositionFromSprite(SpriteRenderer sr)
    {

        // Adding the collider makes Unity generate one path per outline of the sprite; it is
        // needed only for these paths.
        PolygonCollider2D outline = sr.gameObject.AddComponent<PolygonCollider2D>();

        Vector2[] centers = new Vector2[outline.pathCount];
        for (int i = 0; i < outline.pathCount; i++)
        {
            // The centre is the mean of the path's vertices, not its area centroid, converted from
            // local to world space.
            centers[i] = outline.transform.TransformPoint(pathCenterPoint(outline.GetPath(i)));
        }
        // DestroyImmediate removes the collider at once rather than at the end of the frame.
        DestroyImmediate(outline);

        List<Vector2> list = new List<Vector2>(centers);
        List<Vector2> newList = new List<Vector2>();

        // Each pass moves exactly one point from list to newList, so the loop runs once per
        // centre; a sprite with no paths returns an empty array.
        while (list.Count != 0)
        {
            if (newList.Count == 0)
            {
                Vector2 p = list[0];
                newList.Add(p);
                list.Remove(p);
            }
            else if (newList.Count == 1)
            {
                // With a single placed point there is no heading yet, so the nearest remaining
                // point is taken.
                float dis = Dis(list[0], newList[0]);
                int index = 0;
                for (int i = 1; i < list.Count; i++)
                {
                    if (Dis(newList[0], list[i]) < dis)
                    {
                        dis = Dis(newList[0], list[i]);
                        index = i;
                    }
                }
                Vector2 p = list[index];
                newList.Add(p);
                list.Remove(p);

            }
            else
            {
                float dis = Dis(list[0], newList[newList.Count - 1]);
                int index = 0;

                List<Vector2> availableList = new List<Vector2>();
                Vector2 lastPoint = newList[newList.Count - 1];

                // Heading of the last step. Example: last two points (0,0) and (1,0) give 0
                // degrees; a candidate at (2,0.2) lies at about 11.3 degrees and passes, one at
                // (1,1) lies at 90 degrees and is rejected.
                Vector2 vector = (lastPoint - newList[newList.Count - 2]).normalized;
                float angle = Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;

                for (int i = 0; i < list.Count; i++)
                {
                    Vector2 vectorTemp = (list[i] - lastPoint).normalized;
                    float angleTemp = Mathf.Atan2(vectorTemp.y, vectorTemp.x) * Mathf.Rad2Deg;

                    // The difference is wrapped, so headings near ±180 degrees match too.
                    if (Mathf.Abs(fixDegree(angleTemp - angle)) <= 15)
                    {
                        availableList.Add(list[i]);
                    }

                    // The nearest point overall is tracked in the same loop as the fallback when
                    // no candidate lies within the cone.
                    if (Dis(lastPoint, list[i]) < dis)
                    {
                        index = i;
                        dis = Dis(lastPoint, list[i]);
                    }
                }

                if (availableList.Count > 0)
                {
                    float availableDis = Dis(lastPoint, availableList[0]);
                    int availableIndex = 0;
                    for (int i = 1; i < availableList.Count; i++)
                    {
                        if (Dis(lastPoint, availableList[i]) < availableDis)
                        {
                            availableIndex = i;
                            availableDis = Dis(lastPoint, availableList[i]);
                        }
                    }
                    newList.Add(availableList[availableIndex]);
                    list.Remove(availableList[availableIndex]);
                }
                else
                {
                    Vector2 p = list[index];
                    newList.Add(p);
                    list.Remove(p);
                }
            }
        }
        return newList.ToArray();
    }

    public static Vector2 pathCenterPoint(Vector2[] pathPoints)
    {
        float x = 0.0f;
        float y = 0.0f;
        foreach (Vector2 point in pathPoints)
        {
            x += point.x;
            y += point.y;
        }
        Vector2 center = Vector2.zero;
        // An empty path divides zero by zero and gives NaN coordinates.
        center.x = x / pathPoints.Length;
        center.y = y / pathPoints.Length;
        return center;
    }

    /// <summary>
    /// Wraps one turn into (-180, 180]: 190 becomes -170 and -200 becomes 160; differences of two
    /// Atan2 angles always lie within one turn of that range.
    /// </summary>
    public static float fixDegree(float degree)
    {
        if(degree > 180)
        {
            return degree - 360f;
        }

        if(degree <= -180)
        {
            return 360 + degree;
        }

        return degree;
    }

    public static float Dis(Vector2 vector1, Vector2 vector2)
    {
        return Vector2.Distance(vector1, vector2);
    }
}
