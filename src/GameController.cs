using System;
using UnityEngine;

/// <summary>
/// Loads the saved level into the game scene and ends it once: won when the character reaches
/// the target, lost when it falls below the view.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController instance;

    public int currentLevelIndex;

    /// <summary>
    /// Loads of the same level in a row; another level sets it back to 0.
    /// </summary>
    public static int retryCount;

    /// <summary>
    /// The level that shows its tutorial when loaded; -1 for none.
    /// </summary>
    public static int tutorialShowLevelIndex = -1;

    public InkController inkController;
    public EasyScreenShot screenShotCapture;

    [HideInInspector]
    public Level level;

    static int lastLevelIndex;
    static int adsCounter;
    bool isOver = false;

    void Awake()
    {
        instance = this;
        currentLevelIndex = GameDataManager.instance.getLevelForGameScene();
        retryCount = currentLevelIndex == lastLevelIndex ? retryCount + 1 : 0;
        lastLevelIndex = currentLevelIndex;
    }

    void Start()
    {
        string levelName = string.IsNullOrEmpty(Demo.Level.targetLevelName) ? "Level_" + currentLevelIndex : Demo.Level.targetLevelName;
        level = Instantiate(Resources.Load<GameObject>("Levels/" + levelName)).GetComponent<Level>();

        if (tutorialShowLevelIndex == currentLevelIndex)
        {
            showTutorial();
        }
    }

    void Update()
    {
        if (isOver)
        {
            return;
        }
        Camera cam = Camera.main;
        if (level.character.transform.position.y < cam.transform.position.y - cam.orthographicSize)
        {
            stopDrawing();
            GameUIController.instance.showFailDialog();
        }
    }

    public void showTutorial()
    {
        level.tutorialSetting.show();
    }

    /// <summary>
    /// Counts restarts above show_ad_min_level; every Ad_level_interval-th shows an interstitial.
    /// </summary>
    public void addAdsCounterAndDealAds()
    {
        if (currentLevelIndex <= GameConfig.show_ad_min_level)
        {
            return;
        }
        adsCounter++;
        if (adsCounter % GameConfig.Ad_level_interval == 0 &&
            AdsManager.instance.isInterstitialValid(AdsHelper.ADMOB_INTERSTITIAL_ID))
        {
            AdsManager.instance.interstitialAds(AdsHelper.ADMOB_INTERSTITIAL_ID, null);
        }
    }

    public void levelWin()
    {
        if (isOver)
        {
            return;
        }
        stopDrawing();
        GameDataManager.instance.finishLevel(currentLevelIndex,
            (float)Math.Round(inkController.usedInk * 1f / inkController.limitInk, 2));
        GameUIController.instance.screenShotAni();
        GameUIController.instance.showWinDialog();
    }

    void stopDrawing()
    {
        isOver = true;
        inkController.drawingManager.enabled = false;
    }
}
