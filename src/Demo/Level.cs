namespace Demo
{
    /// <summary>
    /// A demo sets targetLevelName ("Prefix_Number") to play "Levels/" + that name instead of the
    /// saved level.
    /// </summary>
    public class Level
    {
        public static string targetLevelName;
    }
}
