/// <summary>
/// Holds the app id and the banner, interstitial and rewarded-video unit ids that AdsManager
/// registers at startup.
/// </summary>
public class AdsHelper
{

	public const string ADMOB_APP_ID = "ca-app-pub-0000000000000000~0000000000";
	public const string ADMOB_BANNER_ID = "ca-app-pub-0000000000000000/0000000001";
	public const string ADMOB_INTERSTITIAL_ID = "ca-app-pub-0000000000000000/0000000002";
	public const string ADMOB_REWARDVIDEO_ID = "ca-app-pub-0000000000000000/0000000003";

	
}
