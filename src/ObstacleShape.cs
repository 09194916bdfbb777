/// <summary>
/// None has no renderer and no collider; Custom follows its sprite's outline.
/// </summary>
public enum ObstacleShape
{
    None,
    Square,
    Circle,
    Polygon,
    Custom
}
