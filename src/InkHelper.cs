/*
 * Converts drawing and tutorial sizes into ink units, and ink use into a star rating.
 */
using UnityEngine;

public class InkHelper
{
    public static int TutorialPathPointToInk(int tutorialPathPoints)
    {
        // The result is truncated, so 5 points give 12.
        return (int)(tutorialPathPoints * 2.5);
    }
    /// <summary>
    /// 根据所用墨水计算星星数量
    /// </summary>
    /// <param name="usedInk"></param>
    /// <returns></returns>
    public static int usedInkToStars(float usedInk)
    {
        // usedInk is the used fraction of the limit: 0.5 leaves 0.5 and earns 2 stars, while a
        // negative value returns -1.
        if (usedInk < 0)
        {
            return -1;
        }

        var ink = 1 - usedInk;
        if (ink > 0.66)
        {
            return 3;
        }
        else if (ink > 0.33)
        {
            return 2;
        }
        else
        {
            return 1;
        }
    }

    public static int drawingManagerLineToInk(int lineCount)
    {
        return lineCount * 2;
    }
}
