/*
 * An obstacle whose Rigidbody2D mass and angular drag are reapplied from Adjustment on every
 * update, in edit and play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class YellowObstacle : Obstacle
{
    Rigidbody2D rigidbody2D;

    void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
    }
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
        config();
    }

    void setMass()
    {
        // Auto mass is switched on to read the collider-based mass before scaling it, so the
        // factor never compounds: a mass of 2 with factor 1.5 stays 3 each frame.
        rigidbody2D.useAutoMass = true;
        var mass = rigidbody2D.mass;
        rigidbody2D.useAutoMass = false;
        rigidbody2D.mass = mass * Adjustment.instance.yellowObstacleMass;
    }

    void setAngularDrag()
    {
        rigidbody2D.angularDrag = Adjustment.instance.yellowAngularDrag;
    }

    public void config()
    {
        if (shape != ObstacleShape.None)
        {
            setMass();
            setAngularDrag();
        }
    }
}
