/// <summary>
/// Shared constants: chapter and level counts, preference key names, a store link, and the
/// screenshot subfolder appended to Application.persistentDataPath.
/// </summary>
public class UIConst
{
	public const int LEVEL_PER_CHAPTER = 10;
	public const int CHAPTER_COUNT = 10;

	public const string CURRENT_CHAPTER_INDEX = "CurrentChapterIndex";
	public const string CURRENT_LEVEL_INDEX = "CurrentLevelIndex";

	public const string LOAD_STARTSCENE_MODE = "LoadStartSceneMode";

	public const string RATEURL = "market://details?id=APP_PACKAGE_ID";

	public const string SCREENSHOTFOLDER = "/screenshot/";
}
