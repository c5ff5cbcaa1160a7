/*
 * Checks how ads start, show and count on each platform by loading a one-row level, setting
 * Application.platform and entering the title (scene 0) or the level (scene 1). Start returns the
 * AdsManager on GameStart or GameManager, and each case reads the result from the Advertisement
 * values, the first GUI label and the PlayerPrefs counts of finished views.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdsTests
{
    static readonly string[] level = World.Floor("P $");

    /// <summary>
    /// Load already enters the scene under the previous platform, so the platform is set afterwards
    /// and the scene is entered again for the ads to start with it.
    /// </summary>
    static AdsManager Start(RuntimePlatform platform, int scene = 0)
    {
        World.Load(scene, level);
        Application.platform = platform;
        World.Go(scene);
        return World.Get<AdsManager>(scene == 0 ? "GameStart" : "GameManager");
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, "YOUR_ANDROID_GAME_ID", 1)]
    [InlineData(RuntimePlatform.IPhonePlayer, "YOUR_IOS_GAME_ID", 1)]
    [InlineData(RuntimePlatform.WindowsPlayer, null, 0)]
    public void AdsStartOnPhonesOnlyAndShowWhenReady(RuntimePlatform platform, string id, int shown)
    {
        AdsManager ads = Start(platform);
        Assert.Equal(id, Advertisement.gameId);
        Assert.Equal(id != null, Advertisement.testMode);
        Assert.Equal("ads ready : " + (id != null), GUI.labels[0]);
        ads.ShowAd();
        ads.ShowRewardedAd();
        Assert.Equal(shown, PlayerPrefs.GetInt("completedAds"));
        Assert.Equal(shown, PlayerPrefs.GetInt("completedRewardedAds"));
    }

    [Theory]
    [InlineData(ShowResult.Finished, "The ad was successfully shown.", 1)]
    [InlineData(ShowResult.Skipped, "The ad was skipped before reaching the end.", 0)]
    [InlineData(ShowResult.Failed, "error: The ad failed to be shown.", 0)]
    public void RewardedAdsCountOnlyFinishedViews(ShowResult result, string line, int counted)
    {
        AdsManager ads = Start(RuntimePlatform.Android);
        // The show reports this outcome, and only Finished adds to the rewarded count.
        Advertisement.result = result;
        Assert.Contains(line, World.Output(ads.ShowRewardedAd));
        Assert.Equal(counted, PlayerPrefs.GetInt("completedRewardedAds"));
    }

    [Fact]
    public void TheTitleShowsARewardedAdBeforeALevelOnAndroid()
    {
        Start(RuntimePlatform.Android);
        World.Send("GameStart", "onNewGame");
        // 1.6 s is 96 frames, enough for the title to reach scene 1 with one rewarded view
        // counted.
        World.Run(1.6f);
        Assert.Equal(1, World.Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("completedRewardedAds"));
        World.Send("GameManager", "onNextLevel");
        Engine.Step();
        Assert.Equal(2, PlayerPrefs.GetInt("completedRewardedAds"));
    }

    /// <summary>
    /// Android keeps numLoses at 0 and shows an ad on every retry; iPhone's count runs 1, 2, 3, 0
    /// with a single ad among the four; Linux shows none.
    /// </summary>
    [Theory]
    [InlineData(RuntimePlatform.Android, "0 0 0 0", 4)]
    [InlineData(RuntimePlatform.IPhonePlayer, "1 2 3 0", 1)]
    [InlineData(RuntimePlatform.LinuxPlayer, "0 0 0 0", 0)]
    public void RetriesShowAdsAsThePlatformCounts(RuntimePlatform platform, string losses, int ads)
    {
        Start(platform, 1);
        string seen = "";
        for (int i = 0; i < 4; i++)
        {
            World.Get<GameManager>("GameManager").onReplyLevel();
            World.Go(1);
            seen += (i > 0 ? " " : "") + PlayerPrefs.GetInt("numLoses");
        }
        Assert.Equal(losses, seen);
        Assert.Equal(ads, PlayerPrefs.GetInt("completedRewardedAds"));
    }
}
