/*
 * Static instance, set in Awake, exposes the fixed-point sprite object.
 */
using UnityEngine;

public class FixSprite : MonoBehaviour
{
    public static FixSprite instance;

    public GameObject ObstacleFixedPointSprite;

    void Awake()
    {
        instance = this;
    }
}
