/*
 * Drives the game scene end to end and checks UI text, PlayerPrefs, saved files and which objects
 * exist by name. Most tests start a level with Play.Start and then feed the host's text commands
 * (click, down/move/up, hit, put, wait, middle, show) through Play.Run. What those commands print,
 * such as ad and screenshot log lines, is matched with Contains or Regex. PlayerPrefs,
 * GameController statics and MobileAds.noFill persist between tests, so tests rely on Play.Start
 * or Play.Reset to clear them first. One test instead runs the program as a separate process so
 * that it can pass screen arguments.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game scene, through the example's own scenes and commands.</summary>
public class GameSceneTests
{
    /// <summary>
    /// Throws a NullReferenceException if no object has that name, because Play.Get calls
    /// GetComponent on whatever GameObject.Find returns.
    /// </summary>
    static string text(string name) { return Play.Get<Text>(name).text; }
    /// <summary>
    /// The orthographic size is half the view height in world units, so width = 2 · size · aspect.
    /// On the 1080×1920 screen that Play.Reset sets, 4.6197915 corresponds to a size of about
    /// 4.1065.
    /// </summary>
    static float visibleWidth() { return 2 * Camera.main.orthographicSize * Screen.width / Screen.height; }

    [Theory]
    [InlineData(7, "hint", true)]
    [InlineData(16, "hint_video", false)]
    public void levelStartShowsLabelFullInkMarkersAndHint(int levelIndex, string icon, bool highlight)
    {
        // Play.Start clears PlayerPrefs and stores the level under LevelInGame before loading, so
        // the scene opens on that level.
        Play.Start("game", levelIndex);
        Assert.Equal("Level " + levelIndex, text("LevelLabel"));
        Assert.Equal("100%", text("InkNumber"));
        var level = GameController.instance.level;
        var prefab = Resources.Load<GameObject>("Levels/Level_" + levelIndex).GetComponent<Level>();
        // Vector3 == here allows a squared difference below 1e-10, so small float error in
        // TransformPoint does not fail the check.
        Assert.True(level.character.transform.position == level.transform.TransformPoint(prefab.characterPosition.localPosition));
        Assert.True(level.target.transform.position == level.transform.TransformPoint(prefab.targetPosition.localPosition));
        // The precision argument rounds both values to 3 decimal places before comparing them.
        Assert.Equal(4.6197915f, visibleWidth(), 3);
        Assert.Equal(icon, Play.Get<Image>("HintButton").sprite.name);
        Assert.Equal(highlight, Play.Find("HighLightHint") != null);
    }

    [Fact]
    public void aWideScreenFitsThePlayAreaUnderTheTopBar()
    {
        // Reset runs without loading a scene, so the screen size can be changed before the scene
        // first lays itself out.
        Play.Reset();
        Host.SetScreen(1536, 2048);
        PlayerPrefs.SetInt("LevelInGame", 1);
        Play.Load("game");
        // Worked through: h = 887 · 2048 / 1536 ≈ 1182.67, and (h − 105) / h ≈ 0.911. The full
        // view height must therefore be about 7.667 / 0.911 ≈ 8.41, which makes the visible width
        // about 6.31.
        float h = 887f * 2048 / 1536;
        Assert.Equal(7.6666665f, 2 * Camera.main.orthographicSize * (h - 105) / h, 3);
        Assert.True(visibleWidth() > 4.6197915f);
    }

    [Fact]
    public void iPhoneXMovesTheMenusUnderTheNotch()
    {
        // The screen size can only be given as command-line arguments, so this runs the program in
        // its own process. Each "show" line prints the object's active flag and position, which
        // the Contains checks match.
        var output = Player.Run("click PlayButton\nclick ChapterButton\nclick LevelButton\nshow TopMenu\nshow InkContent\n",
            "-screen-width 1125 -screen-height 2436");
        Assert.Contains("TopMenu active=True position=(0.00, -105.00, 0.00)", output);
        Assert.Contains("InkContent active=True position=(0.00, -105.00, 0.00)", output);
    }

    [Fact]
    public void fiveRetriesOfOneLevelHighlightTheHint()
    {
        Play.Start("game", 16);
        Assert.Null(Play.Find("HighLightHint"));
        // Only Play.Start and Play.Reset clear GameController.retryCount, and neither is called
        // between these clicks, so the five restarts add up.
        for (int i = 0; i < 5; i++)
        {
            Play.Run("click RestartButton");
        }
        Assert.NotNull(Play.Find("HighLightHint"));
    }

    [Fact]
    public void aStrokeShowsItsInkIsCountedOnReleaseAndStartsTheLevel()
    {
        Play.Start("game", 1);
        var character = GameController.instance.level.character.rigidbody2D;
        Assert.Equal(RigidbodyType2D.Static, character.bodyType);
        // While the pointer is still down, the label already shows the ink drawn so far, but
        // usedInk stays 0 until release. The label reads 100 − 6 = 94%.
        Play.Run("down 300 900", "move 500 900", "move 700 900");
        Assert.Equal("94%", text("InkNumber"));
        Assert.Equal(0, GameController.instance.inkController.usedInk);
        Play.Run("up 700 900");
        Assert.Equal(6, GameController.instance.inkController.usedInk);
        // The stroke's three points, at x = 300, 500 and 700, become the three points of the
        // Line's EdgeCollider2D.
        Assert.Equal(3, Play.Get<EdgeCollider2D>("Line").points.Length);
        Assert.Equal(RigidbodyType2D.Dynamic, character.bodyType);
        Assert.Equal(RigidbodyType2D.Dynamic, Play.Get<Rigidbody2D>("GreenBall").bodyType);
        Assert.Equal(RigidbodyType2D.Dynamic, Play.Get<Rigidbody2D>("YellowTriangle").bodyType);
        Play.Run("down 300 900");
        // The second stroke zig-zags between x = 420 and 300 until no ink is left; the label stops
        // at 0%, not below.
        for (int i = 0; i < 60; i++)
        {
            Play.Run("move " + (i % 2 == 0 ? 420 : 300) + " 900");
        }
        Assert.Equal("0%", text("InkNumber"));
    }

    [Fact]
    public void winningSavesInkAndScreenshotAndShowsTheStars()
    {
        Play.Start("game", 1);
        var shot = Application.persistentDataPath + "/screenshot/Level_1.png";
        // The file is deleted first so that its existence afterwards proves this win wrote it.
        // File.Delete does not throw when the file is missing.
        File.Delete(shot);
        Play.Run("down 300 900", "move 500 900", "up 500 900", "hit Character Target");
        // 0.04 falls within the three-star bound that RuleTests.starBounds checks (up to 0.33).
        // That matches the three WinStar objects asserted below.
        Assert.Equal(0.04f, PlayerPrefs.GetFloat("LevelUsedInk-1"));
        Assert.True(File.Exists(shot));
        Assert.Equal("Level 1", text("WinLevel"));
        Assert.All(new[] { "WinStar1", "WinStar2", "WinStar3" }, s => Assert.NotNull(Play.Find(s)));
        Assert.False(Play.Get<DrawingManager>("DrawingManager").enabled);
    }

    [Theory]
    [InlineData(15, 0, 0, 1, true)]
    [InlineData(15, 1, 0, 1, false)]
    [InlineData(3, 0, 4, 1, true)]
    [InlineData(3, 0, 3, 1, false)]
    [InlineData(15, 0, 4, 0, false)]
    public void theRatingPromptFollowsAWin(int levelIndex, int hasShown, int threeStarWins, int needRate, bool prompt)
    {
        // The prefs are set after Start, because Start's Reset deletes all PlayerPrefs. The rating
        // date is set far in the past.
        Play.Start("game", levelIndex);
        PlayerPrefs.SetInt("HasShowRate", hasShown);
        PlayerPrefs.SetInt("Rate3StarCountSinceLastRate", threeStarWins);
        PlayerPrefs.SetString("LastRateDate", "20000101");
        PlayerPrefs.SetInt("NeedRate", needRate);
        // The data rows show how each pref matters. At level 15 the prompt appears with no counted
        // three-star wins, at level 3 it needs 4, and HasShowRate = 1 or NeedRate = 0 suppresses
        // it.
        Play.Run("down 300 900", "move 500 900", "up 500 900", "hit Character Target", "wait 1.1");
        Assert.Equal(prompt, Play.Find("RatingCanvas(Clone)") != null);
        Assert.Null(Play.Find("RateBg"));
    }

    [Fact]
    public void fallingBelowTheViewFailsAndRetryReloads()
    {
        Play.Start("game", 2);
        // Moving the Character to y = −20 counts as falling out of view and opens the fail dialog.
        Play.Run("put Character 0 -20");
        Assert.NotNull(Play.Find("FailDialog"));
        Play.Run("click RetryButton");
        Assert.Null(Play.Find("FailDialog"));
        Assert.Equal("Level 2", text("LevelLabel"));
        Assert.Equal(1, GameController.retryCount);
    }

    [Fact]
    public void nextLevelNeedsTheChaptersStarsAndEndsOnTheChapterList()
    {
        Play.Start("game", 1);
        Play.Run("hit Character Target", "click NextButton");
        Assert.Equal("Level 2", text("LevelLabel"));

        // Level 10's next level is locked behind 18 stars. The toast holds the message and is gone
        // after 2.1 seconds.
        Play.Start("game", 10);
        Play.Run("hit Character Target", "click NextButton");
        Assert.Equal("Collect 18 stars to unlock", text("ToastText"));
        Play.Run("wait 2.1");
        Assert.Null(Play.Find("Toast"));
        // A used ink of 0.1 earns three stars per level, so levels 1 to 6 give 6 × 3 = 18 stars,
        // enough to unlock level 11.
        for (int i = 1; i <= 6; i++)
        {
            PlayerPrefs.SetFloat("LevelUsedInk-" + i, 0.1f);
        }
        Play.Run("click NextButton");
        Assert.Equal("Level 11", text("LevelLabel"));

        // Level 100 is the last one (RuleTests finds no chapter for 101), so Next leads to the
        // chapter list instead.
        Play.Start("game", 100);
        Play.Run("hit Character Target", "click NextButton");
        Assert.NotNull(Play.Find("Chapters"));
    }

    [Fact]
    public void homeOpensTheLevelListOfTheCurrentChapter()
    {
        Play.Start("game", 23);
        Play.Run("click HomeButton");
        Assert.NotNull(Play.Find("Levels"));
        // Level 23 lies in chapter 3, matching getChapterByLevelIndex(23) in RuleTests.
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentChapterIndex"));
    }

    [Fact]
    public void hintShowsThePenWalkingTheDashesInOrder()
    {
        Play.Start("game", 3);
        Play.Run("click HintButton");
        // The expected dash order comes from the same helper the game uses, which sorts the dashes
        // by nearness and heading.
        var dashes = DashedHandler.getDashedPositionFromSprite(Play.Get<SpriteRenderer>("Dashed"));
        var pen = Play.Find("Pen(Clone)").transform;
        Assert.All(GameUIController.instance.adsButtons, b => Assert.False(b.activeSelf));
        int next = 0;
        // next counts the dashes the pen reaches in order. Needing dashes.Length + 1 means that,
        // after the last dash, the pen must come back to the first one (next % Length wraps to 0).
        // The frame cap of 600 keeps the loop from running forever if the pen stalls.
        for (int frame = 0; frame < 600 && next < dashes.Length + 1; frame++)
        {
            // The cast to Vector3 uses the tolerant ==, since Vector2 here has no ==.
            if (pen.position == (Vector3)dashes[next % dashes.Length])
            {
                next++;
            }
            Host.Frame();
        }
        Assert.Equal(dashes.Length + 1, next);
    }

    [Fact]
    public void aboveLevelFifteenTheHintNeedsARewardedVideo()
    {
        Play.Start("game", 16);
        var output = Play.Run("click HintButton");
        // Above level 15 the hint goes through the rewarded-video path, whose reward callback name
        // appears in the printed output.
        Assert.Contains("RewardBasedVideoAd.Instance.OnAdRewarded", output);
        Assert.NotNull(Play.Find("Dashed"));
    }

    [Fact]
    public void dialogHintButtonsReloadWithTheTutorial()
    {
        Play.Start("game", 3);
        // A hint button on either dialog leads to the level with the dashed tutorial shown, and
        // the win dialog does not stay open.
        Play.Run("put Character 0 -20", "click FailHintButton");
        Assert.NotNull(Play.Find("Dashed"));
        Play.Run("hit Character Target", "click WinHintButton");
        Assert.NotNull(Play.Find("Dashed"));
        Assert.Null(Play.Find("WinDialog"));
    }

    [Fact]
    public void withoutARewardedVideoTheToastSaysSoAndTheLoadIsRetried()
    {
        Play.Start("game", 16);
        // With noFill set, no rewarded video is available when the hint is clicked, and the toast
        // reports that.
        MobileAds.noFill = true;
        Play.Run("click HintButton");
        Play.Run("click HintButton");
        Assert.Equal("There is no rewarded video.", text("ToastText"));
        MobileAds.noFill = false;
        // Once fill is restored, the retried load has to happen within the 6.1 seconds waited,
        // which the "loaded" log line proves.
        var output = Play.Run("wait 6.1");
        Assert.Contains("[ads] rewarded video " + AdsHelper.ADMOB_REWARDVIDEO_ID + " loaded", output);
        Assert.True(AdsManager.instance.isRewardedVideoValid(AdsHelper.ADMOB_REWARDVIDEO_ID));
    }

    [Theory]
    [InlineData(16, 1)]
    [InlineData(3, 0)]
    public void everyThirdRestartAboveLevelFifteenShowsAnInterstitial(int levelIndex, int shown)
    {
        Play.Start("game", levelIndex);
        var output = Play.Run("click RestartButton", "click RestartButton", "click RestartButton");
        // The pattern counts printed interstitial lines that contain "opening". Three restarts
        // give one interstitial at level 16 and none at level 3.
        Assert.Equal(shown, Regex.Matches(output, "interstitial .* opening").Count);
    }

    [Fact]
    public void obstaclesTakeTheirColoursAndTheFixedPointPinsItsBody()
    {
        Play.Start("game", 1);
        var point = Play.Find("FixedPoint");
        // The FixedPoint's hinge joint pins the yellow triangle. Its own sprite is hidden, and a
        // spawned FixedPointSprite child is shown instead.
        Assert.Same(Play.Get<Rigidbody2D>("YellowTriangle"), point.GetComponent<HingeJoint2D>().connectedBody);
        Assert.False(point.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal("FixedPointSprite(Clone)", point.transform.GetChild(0).name);
        Assert.True(point.transform.GetChild(0).gameObject.activeInHierarchy);
        var yellow = Play.Get<YellowObstacle>("YellowTriangle");
        // Every mesh vertex colour equals the obstacle's type colour, which is also what
        // obstacleTypeToColor returns.
        Assert.All(yellow.GetComponent<MeshFilter>().mesh.colors, c => Assert.Equal(yellow.obstacleTypeColor, c));
        Assert.Equal(yellow.obstacleTypeToColor(), yellow.obstacleTypeColor);
        // This is the same colour that RuleTests expects for a Black obstacle's square sprite.
        Assert.Equal(new Color(0.043137256f, 0.6f, 0.78039217f, 1), Play.Get<SpriteRenderer>("Wall").color);
    }

    [Fact]
    public void middleButtonSavesATimestampedScreenshot()
    {
        Play.Start("game", 1);
        var output = Play.Run("middle");
        // The screenshot is named after a timestamp, which is read back from the printed log line.
        var name = Regex.Match(output, @"\[screenshot\] (\d+)\.png").Groups[1].Value;
        // The name must fall within the 60000 timestamp units before the current value.
        Assert.InRange(long.Parse(name), EasyScreenShot.getTimestamp() - 60000, EasyScreenShot.getTimestamp());
        Assert.True(File.Exists(name + ".png"));
        File.Delete(name + ".png");
    }
}
