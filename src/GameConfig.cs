/// <summary>
/// Game-wide static settings. The fields are not readonly, so any code can change them at runtime.
/// </summary>
public class GameConfig
{
    public static int Ad_level_interval = 3;
    public static int show_ad_min_level = 15;
    public static int score_first = 15;
	public static int score_interval = 5;
	public static string GAME_APPSTORE_URL = "";
	public static int retry = 5;
}
