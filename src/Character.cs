using UnityEngine;

public class Character : MonoBehaviour
{
    [HideInInspector]
    public Rigidbody2D rigidbody2D;

    void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        // The level stays still until the first line is drawn.
        rigidbody2D.bodyType = RigidbodyType2D.Static;
    }
}
