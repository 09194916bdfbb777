/*
 * Drives the in-game HUD and its dialogs. Start hooks InkController's onInkUsing to onInkUsing,
 * which turns the running ink total into the bar and the percentage. The same used/limit fraction
 * later feeds InkHelper.usedInkToStars for the win dialog, the rating counter and the chapter
 * gate. The rating prompt runs in two steps: dealRateBg may show a backdrop, then dealRate hides
 * it and opens the dialog under the same tests, keeping its date and counter in GameDataManager.
 * Hints go through a rewarded video above GameConfig.show_ad_min_level, and they share
 * GameController.tutorialShowLevelIndex with level reloads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class GameUIController : MonoBehaviour {
    public InkController inkController;
    public Text levelLable;
    public Text inkNumber;
    public Slider inkBar;
    public WinDialog winDialog;
    public FailDialog failDialog;
    /// <summary>
    /// Set in Awake. Level.setView reads it during its own Awake, so this component must have woken
    /// first or the reference is still null.
    /// </summary>
    public static GameUIController instance;
    public GameObject eitorEdges;
    public Toast toast;
    public GameObject[] adsButtons;

    public Image screenShotContainer;
    public GameObject screenShotTargetPosition;

    public Image HintIconInTopBar;
    public Sprite HintIconWithVideo;
    public Sprite HintIconWithoutVideo;

    public GameObject rateBg;

    public GameObject highLightHint;

    public RectTransform topMenu;
    public RectTransform inkContent;

    void Awake()
    {
        instance = this;
    }

    void Start () {
        // Hooked up before any drawing, so the running total of every stroke reaches the bar.
        inkController.onInkUsing = onInkUsing;
        // A demo level name takes over the label; otherwise the label shows the stored level
        // number.
        if (!dealDemo())
        {
            levelLable.text = "Level " + GameDataManager.instance.getLevelForGameScene();
        }

        inkNumber.text = "100%";
        inkBar.value = 1;

        initHintIconInTopBar();

        if (needHighLightHintInGame())
        {
            highLightHint.SetActive(true);
        }

        if(GlobalConfig.IS_IPHONEX)
        {
            iphoneX();
        }
    }

    /// <summary>
    /// Moves the top menu and the ink panel down by 105 local units each; Start only calls it when
    /// GlobalConfig.IS_IPHONEX is set.
    /// </summary>
    private void iphoneX()
    {
        var pos = topMenu.localPosition;
        pos.y -= 105;
        topMenu.localPosition = pos;

        pos = inkContent.localPosition;
        pos.y -= 105;
        inkContent.localPosition = pos;
    }

    private bool needHighLightHintInGame()
    {
        // The highlight appears on level indices 7 and 15, or on any level once the retry count
        // reaches GameConfig.retry.
        if (GameController.instance.currentLevelIndex == 7 || GameController.instance.currentLevelIndex == 15)
        {
            return true;
        }

        if (GameController.retryCount >= GameConfig.retry)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only ever turns the backdrop on, using the same two tests dealRate uses to open the dialog,
    /// and saves nothing; dealRate hides it again.
    /// </summary>
    public void dealRateBg()
    {
        if (GameController.instance.currentLevelIndex == GameConfig.score_first &&
           !GameDataManager.instance.hasShowRate())
        {
            rateBg.SetActive(true);
        }

        if (!GameDataManager.getDateString().Equals(GameDataManager.instance.getLastRateDate()) &&
            GameDataManager.instance.get3StarCountSinceLastRate() >= GameConfig.score_interval)
        {
            rateBg.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the backdrop first, so it goes away even when no rating is wanted anymore. A 3-star
    /// win raises the counter before the tests, so the win that reaches GameConfig.score_interval
    /// can itself open the dialog.
    /// </summary>
    public void dealRate()
    {
        rateBg.SetActive(false);
        if (!GameDataManager.instance.needRate())
        {
            return;
        }

        // Stars come from the used fraction, rounded as in showWinDialog, so 3-star wins count.
        var usedInk = (float)Math.Round(inkController.usedInk * 1f / inkController.limitInk, 2);
        // For example, 25 ink of a 100 limit gives 0.25 used, leaving 0.75, which is above 0.66
        // and so counts as 3 stars.
        if (InkHelper.usedInkToStars(usedInk) == 3)
        {
            GameDataManager.instance.set3StarCountSinceLastRate(
                GameDataManager.instance.get3StarCountSinceLastRate() + 1);
        }

        // The first-time prompt at GameConfig.score_first is tried before the interval prompt and,
        // unlike it, leaves the 3-star counter as it is.
        if (GameController.instance.currentLevelIndex == GameConfig.score_first &&
            !GameDataManager.instance.hasShowRate())
        {
            showRateDialog();
            GameDataManager.instance.setHasShowRate(true);
        }
        else if (!GameDataManager.getDateString().Equals(GameDataManager.instance.getLastRateDate()) &&
                 GameDataManager.instance.get3StarCountSinceLastRate() >= GameConfig.score_interval)
        {
            showRateDialog();
            GameDataManager.instance.set3StarCountSinceLastRate(0);
        }
    }

    /// <summary>
    /// Opens the panel, binds its callbacks and saves today's date, so the interval prompt cannot
    /// open again until the date string differs.
    /// </summary>
    private void showRateDialog()
    {
        RatingPlugins.Instance.ShowRating();
        initRating();

        GameDataManager.instance.setLastRateDate(
            GameDataManager.getDateString());
    }

    private void initRating()
    {
        RatingPanelManager.Instance.ratingBtnClick = onRate;
        RatingPanelManager.Instance.ratingClose = onRatingClose;
    }


    public void onRatingClose()
    {
        
    }

    /// <summary>
    /// Ratings of 1 or 2 stop future prompts, 5 opens the store page and also stops them, and 3 or
    /// 4 leave needRate untouched so prompts may come again.
    /// </summary>
    public void onRate(int starCount/*用户评分星级[1-5]*/)
    {
        Log.i("onRate " + starCount);
        // Copies the panel's grade, invokes closeClick if set and hides the rating canvas before
        // the star count is acted on.
        RatingPlugins.Instance.DisableRating();
        if (starCount <= 2)
        {
            GameDataManager.instance.setNeedRate(false);
        }
        else if (starCount <= 4)
        {

        }
        else if (starCount == 5)
        {
            Application.OpenURL(GameConfig.GAME_APPSTORE_URL);
            GameDataManager.instance.setNeedRate(false);
        }
    }

    public void initHintIconInTopBar()
    {
        // Levels above the ad threshold get the video icon, matching the levels where
        // getHintViaVideoAdsInGame asks for a rewarded video.
        if (GameController.instance.currentLevelIndex > GameConfig.show_ad_min_level)
        {
            HintIconInTopBar.sprite = HintIconWithVideo;
        }
        else
        {
            HintIconInTopBar.sprite = HintIconWithoutVideo;
        }
        HintIconInTopBar.SetNativeSize();
    }

    bool dealDemo()
    {
        // The demo name is split on underscores and its first two parts are joined with a space,
        // so Chapter_3 shows as Chapter 3.
        if (!string.IsNullOrEmpty(Demo.Level.targetLevelName))
        {
            string[] parts = Demo.Level.targetLevelName.Split(new char[] { '_' });
            levelLable.text = parts[0] + " " + parts[1];
            return true;
        }
        return false;
    }

    /// <summary>
    /// used is the running total from InkController, meaning committed ink plus the stroke in
    /// progress. With a limit of 100, a value of 25 gives 0.25 used and 0.75 left, shown as 75%. A
    /// value of 120 gives -0.2, which is clamped to 0 and shown as 0%.
    /// </summary>
    public void onInkUsing(int used)
    {
        double usedPercent = Math.Round(used * 1f / inkController.limitInk, 2);
        double left = 1 - usedPercent;
        left = left > 0 ? left : 0;

        inkBar.value = (float)left;
        inkNumber.text = (int)(left * 100) + "%";
    }

    /// <summary>
    /// Reloads the game scene for the same level and counts the restart toward GameController's ad
    /// counter.
    /// </summary>
    public void RestartInEditor()
    {
        SceneManager.LoadScene("game");
        StartScene.Singleton<AudioManager>.Instance.PlayAudioEffect("button", 1f);
        GameController.instance.addAdsCounterAndDealAds();
    }

    /// <summary>
    /// LoadScene finishes on a later frame, so the lines after it still run here. They store the
    /// current chapter and start mode 2 for the Start scene, then clear the tutorial index.
    /// </summary>
    public void demoOnHomeClick()
    {
        SceneManager.LoadScene("Start");
        CustomPlayerPrefs.SetInt(UIConst.CURRENT_CHAPTER_INDEX, GameDataManager.instance.getChapterByLevelIndex(GameController.instance.currentLevelIndex));
        CustomPlayerPrefs.SetInt(UIConst.LOAD_STARTSCENE_MODE, 2);
        StartScene.Singleton<AudioManager>.Instance.PlayAudioEffect("button", 1f);
        GameController.tutorialShowLevelIndex = -1;
    }
    public void showWinDialog()
    {
        winDialog.gameObject.SetActive(true);
        var usedInk = (float)Math.Round(inkController.usedInk * 1f / inkController.limitInk, 2);
        winDialog.show(GameDataManager.instance.getLevelForGameScene(), InkHelper.usedInkToStars(usedInk));
    }

    public void showFailDialog()
    {
        failDialog.show();
    }

    /// <summary>
    /// Within the level count, the next level is gated by canPlayNextLevel. Past the last level,
    /// the Start scene is loaded with chapter 1 and start mode 1.
    /// </summary>
    public void nextLevel()
    {
        var current = GameController.instance.currentLevelIndex;
        if (current + 1 <= GameDataManager.instance.getLevelCount())
        {
            if (!canPlayNextLevel())
            {
                return;
            }
            GameDataManager.instance.setLevelForGameScene(current + 1);
            SceneManager.LoadScene("game");

            StartScene.Singleton<AudioManager>.Instance.PlayAudioEffect("button", 1f);

            // Clears the index that showHint and setHintAndReload set, so it no longer names a
            // level.
            GameController.tutorialShowLevelIndex = -1;
        }
        else
        {
            CustomPlayerPrefs.SetInt(UIConst.CURRENT_CHAPTER_INDEX, 1);
            CustomPlayerPrefs.SetInt(UIConst.LOAD_STARTSCENE_MODE, 1);
            SceneManager.LoadScene("Start");
        }
    }

    public void showToast(string info)
    {
        toast.infoText.text = info;
        toast.gameObject.SetActive(true);
    }

    /// <summary>
    /// The star check only applies when the next level is the first one of the next chapter; moves
    /// inside a chapter always pass.
    /// </summary>
    private bool canPlayNextLevel()
    {
        int currentChapter = GameDataManager.instance.getChapterByLevelIndex(GameController.instance.currentLevelIndex);
        if (GameController.instance.currentLevelIndex + 1 ==
            GameDataManager.instance.getChapterFirstLevelIndex(currentChapter + 1))
        {
            int stars = 0;
            // Stars are summed over every level from 1 to the current one; a level whose stored
            // used ink is not above 0 adds nothing.
            for (int i = 1; i <= GameController.instance.currentLevelIndex; i++)
            {
                float levelUsedInk = GameDataManager.instance.getLevelUsedInk(i);
                if (levelUsedInk > 0)
                {
                    stars += InkHelper.usedInkToStars(levelUsedInk);
                }
            }
            int neededStars = getChapterNeededStar(currentChapter + 1);
            // For example, finishing the last level of chapter 1 with 17 stars against the 18 that
            // chapter 2 needs shows the toast and keeps the player on this level.
            if (stars < neededStars)
            {
                showToast("Collect " + neededStars + " stars to unlock");
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the total stars needed to enter a chapter; any index outside 1 to 10 falls through
    /// to 0.
    /// </summary>
    private int getChapterNeededStar(int index)
    {
        int need = 0;
        switch (index)
        {
            case 1:
                need = 0;
                break;
            case 2:
                need = 18;
                break;
            case 3:
                need = 38;
                break;
            case 4:
                need = 58;
                break;
            case 5:
                need = 78;
                break;
            case 6:
                need = 98;
                break;
            case 7:
                need = 128;
                break;
            case 8:
                need = 158;
                break;
            case 9:
                need = 188;
                break;
            case 10:
                need = 218;
                break;
        }

        return need;
    }

    /// <summary>
    /// Hides the highlight, then gives the hint for free at or below the ad threshold. Above it,
    /// showHint runs only as the rewarded video's callback, or a toast appears when no video is
    /// ready.
    /// </summary>
    public void getHintViaVideoAdsInGame()
    {
        if(highLightHint.active)
        {
            highLightHint.SetActive(false);
        }

        if (GameController.instance.currentLevelIndex <= GameConfig.show_ad_min_level)
        {
            showHint();
            return;
        }

        if (AdsManager.instance.isRewardedVideoValid("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX"))
        {
            AdsManager.instance.rewardedVideo("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX", showHint);
        }
        else
        {
            showToast("There is no rewarded video.");
        }
    }

    /// <summary>
    /// Uses the same gate as the in-game path, but the reward is setHintAndReload, which restarts
    /// the level with its tutorial index set instead of showing the hint in place.
    /// </summary>
    public void getHintViaVideoAdsInFailDialog()
    {
        if (GameController.instance.currentLevelIndex <= GameConfig.show_ad_min_level)
        {
            setHintAndReload();
            return;
        }

        if (AdsManager.instance.isRewardedVideoValid("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX"))
        {
            AdsManager.instance.rewardedVideo("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX", setHintAndReload);
        }
        else
        {
            showToast("There is no rewarded video.");
        }
    }

    public void getHintViaVideoAdsInWinDialog()
    {
        getHintViaVideoAdsInFailDialog();
    }

    private void setHintAndReload()
    {
        GameController.tutorialShowLevelIndex = GameController.instance.currentLevelIndex;
        SceneManager.LoadScene("game");
    }

    /// <summary>
    /// Shows the tutorial now and records the level in tutorialShowLevelIndex, then hides every ad
    /// button.
    /// </summary>
    public void showHint()
    {
        GameController.instance.showTutorial();

        GameController.tutorialShowLevelIndex = GameController.instance.currentLevelIndex;
        dealAdsButtonWhenTutorialValid();
    }

    public void dealAdsButtonWhenTutorialValid()
    {
        foreach (var item in adsButtons)
        {
            item.SetActive(false);
        }
    }

#region 截屏动画
    /// <summary>
    /// Renders the main camera once into a screen-sized RenderTexture with a 24-bit depth buffer.
    /// It copies that into an RGB24 texture and hands it to the capture component with the current
    /// level index.
    /// </summary>
    public void screenShotAni()
    {
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        Camera.main.targetTexture = renderTexture;

        Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        Camera.main.Render();

        RenderTexture.active = renderTexture;
        screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenshot.Apply();

        // The camera target and the active render texture are cleared before the texture is
        // destroyed, so neither keeps pointing at it.
        Camera.main.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);

        GameController.instance.screenShotCapture.zipAndSave(
            GameController.instance.currentLevelIndex, screenshot);
    }
    #endregion
}
