using System.Collections;
using UnityEngine;

public delegate IEnumerator MoveToEnd(int index);

/// <summary>
/// The level's hint: a dashed path, and a pen that walks from dash to dash, over and over.
/// </summary>
public class TutorialSetting : MonoBehaviour
{
    const float PEN_SPEED = 3f;

    public GameObject penPicture;
    public static int currentAniIndex;
    public SpriteRenderer dashedLine;

    Vector2[] points;

    public void show()
    {
        dashedLine.gameObject.SetActive(true);
        points = DashedHandler.getDashedPositionFromSprite(dashedLine);

        penPicture.SetActive(true);
        penPicture.transform.position = points[0];
        PenController pen = penPicture.GetComponent<PenController>();
        pen.moveToEnd = moveToEnd;
        currentAniIndex = 0;
        pen.StartCoroutine(moveToEnd(0));
    }

    /// <summary>
    /// Walks the pen to dash index, a step a frame, then lets the pen start the next walk. Past
    /// the last dash the pen jumps back to the first.
    /// </summary>
    public IEnumerator moveToEnd(int index)
    {
        Transform pen = penPicture.transform;
        if (index >= points.Length)
        {
            index = currentAniIndex = 0;
            pen.position = points[0];
        }
        do
        {
            pen.position = Vector3.MoveTowards(pen.position, points[index], PEN_SPEED * Time.deltaTime);
            yield return null;
        }
        while (pen.position != (Vector3)points[index]);
        penPicture.GetComponent<PenController>().OnMoveToEnd();
    }
}
