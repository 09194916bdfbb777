/// <summary>
/// Black obstacles never move; green and yellow ones start moving with the first line.
/// </summary>
public enum ObstacleType
{
    Black,
    Green,
    Yellow
}
