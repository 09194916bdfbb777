using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns each stroke into a physical line. Must update before InkController, which reads the
/// stroke's point count.
/// </summary>
public class DrawingManager : MonoBehaviour
{
    public List<Vector2> newVerticies = new List<Vector2>();

    InputHelper inputHelper = new InputHelper();
    bool levelStarted = false;

    void Awake()
    {
        inputHelper.onTouchDown = onTouchDown;
        inputHelper.onTouchMove = onTouchMove;
        inputHelper.onTouchUp = onTouchUp;
    }

    void Update()
    {
        inputHelper.mouseInput();
        inputHelper.touchInput();
    }

    private void onTouchDown(Vector3 position)
    {
        newVerticies.Clear();
        newVerticies.Add(position);
    }

    private void onTouchMove(Vector3 position)
    {
        // A point is kept once it is 0.2 world units from the last one.
        if (Vector2.Distance(newVerticies[newVerticies.Count - 1], position) >= 0.2f)
        {
            newVerticies.Add(position);
        }
    }

    private void onTouchUp(Vector3 position)
    {
        if (newVerticies.Count < 2)
        {
            return;
        }
        GameObject line = new GameObject("Line");
        LineRenderer lineRenderer = line.AddComponent<LineRenderer>();
        lineRenderer.positionCount = newVerticies.Count;
        lineRenderer.SetPositions(newVerticies.ConvertAll<Vector3>(p => p).ToArray());
        line.AddComponent<EdgeCollider2D>().points = newVerticies.ToArray();
        line.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

        if (!levelStarted)
        {
            levelStarted = true;
            startLevel();
        }
    }

    /// <summary>
    /// The first line sets the character and the registered obstacles moving.
    /// </summary>
    void startLevel()
    {
        GameController.instance.level.character.rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
        foreach (ObstacleType type in Enum.GetValues(typeof(ObstacleType)))
        {
            ObstacleManager.instance.activeObstacle(type);
        }
    }
}
