/*
 * Keeps an obstacle's renderer and collider components in step with the shape and type chosen in
 * the inspector, in edit mode as well as play mode. Each update compares shape with preShape, the
 * shape last built. On a change, onShapeChange removes the old shape's components and adds the new
 * shape's. Otherwise updateTypeData refreshes the color and the custom-sprite collider. In play
 * mode, Start also registers the obstacle with ObstacleManager under its type, and GreenObstacle
 * reuses all of this unchanged.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class GreenObstacle : Obstacle
{
    /// <summary>
    /// Forwards to Obstacle's Start and Update so registration and shape handling still run for
    /// this subtype.
    /// </summary>
    public void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
}


[ExecuteInEditMode]
public class Obstacle : MonoBehaviour
{

    [Header("普通障碍设置区")]

    [Header("设置障碍形状")]
    public ObstacleShape shape;

    [Header("自定义形状图片（上文选择Custom方可设置该属性）")]
    public Sprite customObstacleImg;

    [Space(20f)]
    [Header("非操作区域")]

    public PhysicsMaterial2D physicsMaterial2D;

    public ObstacleType obstacleType;

    public Color obstacleTypeColor;

    public Material polygonMeshMaterial;

    public Sprite squareSprite;

    public Sprite circleSprite;

    /// <summary>
    /// Holds the shape and custom sprite that the current components were built for; each update
    /// compares them against the inspector values.
    /// </summary>
    ObstacleShape preShape;
    Sprite preCustomObstacleSprite;
    public void Start()
    {
        StartOnEditor();

        // Registration is skipped in edit mode, where Start also runs because of
        // ExecuteInEditMode.
        if (Application.isPlaying)
        {
            ObstacleManager.instance.addObstacle(obstacleType, this);
        }
    }

    void StartOnEditor()//专门运行在编辑器模式下的函数
    {
        // Records the state the object starts with, so an unchanged shape is not rebuilt on the
        // first update.
        preShape = shape;
        if (shape == ObstacleShape.Custom)
        {
            preCustomObstacleSprite = gameObject.GetComponent<SpriteRenderer>().sprite;
        }
    }


    /// <summary>
    /// Runs in edit and play mode alike, since UpdateOnEditor is called without a play-mode check.
    /// </summary>
    public void Update()
    {
        UpdateOnEditor();
    }

    void UpdateOnEditor()//专门运行在编辑器模式下的函数
    {
        // Clears the sprite so that one chosen earlier does not come back when the shape returns
        // to Custom.
        if (shape != ObstacleShape.Custom)
        {
            customObstacleImg = null;
        }
        if (preShape != shape)
        {
            onShapeChange();
        }
        else if (shape != ObstacleShape.None)
        {
            updateTypeData();
        }
    }

    /// <summary>
    /// Going to None only removes components. Coming from None, nothing needs removing, so only the
    /// new shape's components are added. preShape is updated last because deleteCurrentTypeData
    /// reads it.
    /// </summary>
    void onShapeChange()
    {
        if (shape == ObstacleShape.None)
        {
            deleteCurrentTypeData();
            preShape = shape;
            return;
        }
        if (preShape != ObstacleShape.None)
        {
            deleteCurrentTypeData();
        }
        initTypeData();
        preShape = shape;
    }

    void deleteCurrentTypeData()
    {
        // Switches on preShape, not shape, since the components present belong to the old shape;
        // it then removes the first Collider2D found.
        switch (preShape)
        {
            case ObstacleShape.Square:
                DestroyImmediate(gameObject.GetComponent<SpriteRenderer>());
                break;
            case ObstacleShape.Circle:
                DestroyImmediate(gameObject.GetComponent<SpriteRenderer>());
                break;
            case ObstacleShape.Polygon:
                DestroyImmediate(gameObject.GetComponent<ColliderToMesh>());
                DestroyImmediate(gameObject.GetComponent<MeshFilter>());
                DestroyImmediate(gameObject.GetComponent<MeshRenderer>());
                break;
            case ObstacleShape.Custom:
                DestroyImmediate(gameObject.GetComponent<SpriteRenderer>());
                break;
        }
        Collider2D col = GetComponent<Collider2D>();
        DestroyImmediate(col);
    }

    void updateTypeData()
    {
        Color c = getColor();
        // Only reached when shape equals preShape, so refreshColor, which switches on preShape,
        // handles the current shape.
        if (c != obstacleTypeToColor())
        {
            refreshColor();
        }
        switch (shape)
        {
            case ObstacleShape.Polygon:
                GetComponent<ColliderToMesh>().draw();
                break;
            case ObstacleShape.Custom:
                SpriteRenderer render = gameObject.GetComponent<SpriteRenderer>();
                render.sprite = customObstacleImg;
                // The polygon collider is rebuilt only when the sprite changes, so it can follow
                // the new sprite's outline; it keeps the physics material.
                if (preCustomObstacleSprite != render.sprite)
                {
                    PolygonCollider2D polygonCol = gameObject.GetComponent<PolygonCollider2D>();
                    DestroyImmediate(polygonCol);
                    if (render.sprite != null)
                    {
                        gameObject.AddComponent<PolygonCollider2D>().sharedMaterial = physicsMaterial2D;
                    }
                    preCustomObstacleSprite = render.sprite;
                }
                break;
        }
    }

    /// <summary>
    /// Adds the renderer and matching collider for shape, colored by obstacleTypeToColor, and gives
    /// the collider physicsMaterial2D; None adds nothing.
    /// </summary>
    void initTypeData()
    {
        Collider2D col = null;
        switch (shape)
        {
            case ObstacleShape.Square:
                SpriteRenderer squareRenderer = gameObject.AddComponent<SpriteRenderer>();
                squareRenderer.sprite = squareSprite;
                squareRenderer.color = obstacleTypeToColor();
                col = gameObject.AddComponent<BoxCollider2D>();
                break;
            case ObstacleShape.Circle:
                SpriteRenderer circleRenderer = gameObject.AddComponent<SpriteRenderer>();
                circleRenderer.sprite = circleSprite;
                circleRenderer.color = obstacleTypeToColor();
                col = gameObject.AddComponent<CircleCollider2D>();

                break;
            case ObstacleShape.Polygon:
                ColliderToMesh colliderToMesh = gameObject.AddComponent<ColliderToMesh>();
                colliderToMesh.meshRendererMaterial = polygonMeshMaterial;
                colliderToMesh.color = obstacleTypeToColor();
                // The polygon collider is fetched rather than added, then given a starting
                // triangle.
                col = gameObject.GetComponent<PolygonCollider2D>();

                var vertices = new Vector2[3];
                // sin 60° is about 0.866, so the points (0, 0.866), (-1, -0.866) and (1, -0.866)
                // form an equilateral triangle of side 2 whose bounding box is centred on the
                // origin.
                var halfHeight = (float)Math.Sin(Math.PI / 3);
                vertices[0] = new Vector2(0, halfHeight);
                vertices[1] = new Vector2(-1, -halfHeight);
                vertices[2] = new Vector2(1, -halfHeight);
                ((PolygonCollider2D)col).SetPath(0, vertices);
                break;
            case ObstacleShape.Custom:
                SpriteRenderer customRenderer = gameObject.AddComponent<SpriteRenderer>();
                customRenderer.color = obstacleTypeToColor();
                col = gameObject.AddComponent<PolygonCollider2D>();
                break;
        }

        if (col != null)
        {
            col.sharedMaterial = physicsMaterial2D;
        }
    }

    public Color getColor()
    {
        switch (shape)
        {
            case ObstacleShape.Polygon:
                return GetComponent<ColliderToMesh>().color;
            default:
                return GetComponent<SpriteRenderer>().color;
        }
    }

    public void refreshColor()
    {
        switch (preShape)
        {
            case ObstacleShape.Polygon:
                ColliderToMesh colliderToMesh = GetComponent<ColliderToMesh>();
                colliderToMesh.color = obstacleTypeToColor();
                colliderToMesh.draw();
                break;
            default:
                GetComponent<SpriteRenderer>().color = obstacleTypeToColor();
                break;
        }
    }

    /// <summary>
    /// Black obstacles always get a fixed color; every other type uses the inspector's
    /// obstacleTypeColor.
    /// </summary>
    public Color obstacleTypeToColor()
    {
        switch (obstacleType)
        {
            case ObstacleType.Black:
                return new Color(0.043137256f, 0.6f, 0.78039217f, 1);
            default:
                return obstacleTypeColor;
        }
    }
}
