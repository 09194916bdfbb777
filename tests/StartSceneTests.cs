/*
 * Tests the Start scene by loading it, sending text commands such as click, hover, event and quit,
 * and then checking the returned log text, found objects, animator state and PlayerPrefs values.
 * Most tests begin with Play.Start. Tests that need a saved mode set PlayerPrefs after Play.Reset
 * and before Play.Load. Several asserts match log lines joined with "\n", so they also check the
 * order of those lines.
 */
using UnityEngine;
using Xunit;

/// <summary>The Start scene, through the example's own scene and commands.</summary>
public class StartSceneTests
{
    [Fact]
    public void launchShowsTheTitlePageAndRegistersFacebookAndTheAdUnits()
    {
        var output = Player.Run("show StartPage\nshow SelectedPage\nshow RatingCanvas(Clone)\nshow RatingPlugins\n");
        Assert.Contains("[fb] init\n[fb] activate app", output);
        // At launch the banner loads and is then hidden; clicking PlayButton shows it again.
        Assert.Contains("[ads] banner " + AdsHelper.ADMOB_BANNER_ID + " loaded\nbannerView.OnAdLoaded\n[ads] banner hidden", output);
        Assert.Contains("[ads] interstitial " + AdsHelper.ADMOB_INTERSTITIAL_ID + " loaded", output);
        Assert.Contains("[ads] rewarded video " + AdsHelper.ADMOB_REWARDVIDEO_ID + " loaded", output);
        Assert.Contains("StartPage active=True", output);
        Assert.Contains("no active object SelectedPage", output);
        Assert.Contains("no active object RatingCanvas(Clone)", output);
        Assert.Contains("ratingCanvas=RatingCanvas(Clone)", output);
    }

    [Theory]
    [InlineData(0, "StartPage", "SelectedPage")]
    [InlineData(1, "Chapters", "Levels")]
    [InlineData(2, "Levels", "Chapters")]
    public void startPageFollowsTheSavedModeAndQuitResetsIt(int mode, string shown, string hidden)
    {
        Play.Reset();
        PlayerPrefs.SetInt("LoadStartSceneMode", mode);
        Play.Load("Start");
        Assert.NotNull(Play.Find(shown));
        Assert.Null(Play.Find(hidden));
        Play.Run("quit");
        Assert.Equal(0, PlayerPrefs.GetInt("LoadStartSceneMode", -1));
    }

    [Fact]
    public void playAndBackSwitchPagesAndTheBannerWithTheButtonSound()
    {
        Play.Start();
        var output = Play.Run("click PlayButton");
        Assert.Contains("[ads] banner shown\n[sound] button 1", output);
        Assert.Null(Play.Find("StartPage"));
        Assert.NotNull(Play.Find("SelectedPage"));
        PlayerPrefs.SetInt("GameSound", 0);
        output = Play.Run("click BackButton");
        Assert.Equal("[ads] banner hidden\n", output);
        Assert.NotNull(Play.Find("StartPage"));
        Assert.Null(Play.Find("SelectedPage"));
    }

    [Fact]
    public void chapterAndLevelPanelsSwap()
    {
        Play.Start();
        Play.Run("click PlayButton", "click ChapterButton");
        Assert.NotNull(Play.Find("Levels"));
        Assert.Null(Play.Find("Chapters"));
        Play.Run("click LevelsBackButton");
        Assert.NotNull(Play.Find("Chapters"));
        Assert.Null(Play.Find("Levels"));
    }

    [Fact]
    public void settingsFoldOutHidesItsButtonsUntilTheAnimationShowsThem()
    {
        Play.Start();
        Play.Run("click SettingButton");
        var animator = Play.Get<Animator>("Setting");
        Assert.Equal("Ai_SettingBtn_Open", animator.state);
        Assert.Null(Play.Find("RankButton"));
        Assert.Null(Play.Find("ShareButton"));
        Assert.Null(Play.Find("VoteButton"));
        Play.Run("event Setting ShowBtn");
        Assert.NotNull(Play.Find("RankButton"));
        Assert.NotNull(Play.Find("VoteButton"));
        Play.Run("click SettingButton");
        Assert.Equal("Ai_SettingBtn_Close", animator.state);
    }

    [Theory]
    [InlineData(2, 0, false)]
    [InlineData(4, 1, false)]
    [InlineData(5, 0, true)]
    public void ratingSendsTheHoveredStarsOnlyOnceOneIsChosen(int stars, int needRate, bool store)
    {
        Play.Start();
        Play.Run("click VoteButton");
        // OK before any hover logs nothing and leaves the canvas open.
        Assert.Equal("", Play.Run("click OK"));
        Assert.NotNull(Play.Find("RatingCanvas(Clone)"));
        var output = Play.Run("hover Star" + stars);
        for (int i = 1; i <= 5; i++)
        {
            // For example, hovering Star4 lights StarOn1 to StarOn4 and leaves StarOn5 off.
            Assert.Equal(i <= stars, Play.Find("StarOn" + i) != null);
        }
        output = Play.Run("click OK");
        Assert.Contains("onRate " + stars, output);
        // Only 5 stars opens a URL; 2 and 5 stars set NeedRate to 0, while 4 stars leaves it at 1,
        // which the default of 1 also satisfies when the key was never written.
        Assert.Equal(store, output.Contains("[url] "));
        Assert.Equal(needRate, PlayerPrefs.GetInt("NeedRate", 1));
        Assert.Null(Play.Find("RatingCanvas(Clone)"));
        Play.Run("click VoteButton");
        // Reopening the rating canvas starts with no stars lit.
        Assert.Null(Play.Find("StarOn1"));
        Play.Run("click Close");
        Assert.Null(Play.Find("RatingCanvas(Clone)"));
    }

    [Fact]
    public void levelButtonEntersTheSavedLevel()
    {
        Play.Reset();
        PlayerPrefs.SetInt("LoadStartSceneMode", 2);
        PlayerPrefs.SetInt("LevelInGame", 4);
        Play.Load("Start");
        Play.Run("click LevelButton");
        // A saved LevelInGame of 4 shows as the label "Level 4".
        Assert.Equal("Level 4", Play.Get<UnityEngine.UI.Text>("LevelLabel").text);
    }
}
