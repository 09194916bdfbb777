using UnityEngine;

/// <summary>
/// Tuning values shared by every level, read in the editor too.
/// </summary>
[ExecuteInEditMode]
public class Adjustment : MonoBehaviour
{
    public static Adjustment instance;

    public float characterMass;
    public float characterScale;
    public float targetScale;
    public float yellowObstacleMass;
    public float yellowAngularDrag;

    void Awake()
    {
        instance = this;
    }
}
