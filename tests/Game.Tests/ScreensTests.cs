/*
 * Checks the title, new game, continue and game end screens: seeding hi_score, resetting numLoses
 * and score, loading the saved level, the hi-score text and the return to the title. Throughout, a
 * single music object survives the scene changes.
 */
using UnityEngine;
using Xunit;

public class ScreensTests
{
    static readonly string[] level = World.Floor("P $");

    [Fact]
    public void TitleSeedsTheHiScoreAndKeepsTheMusic()
    {
        World.Load(0, level);
        Assert.Equal(1000, PlayerPrefs.GetInt("hi_score"));
        Assert.Equal(0, PlayerPrefs.GetInt("numLoses"));
        GameObject music = GameObject.Find("music");
        World.Send("GameStart", "onNewGame");
        World.Run(2);
        Assert.Equal(1, World.Scene);
        // The music object is the same one after the scene change.
        Assert.Same(music, GameObject.Find("music"));
    }

    [Fact]
    public void TitleKeepsAStoredHiScore()
    {
        World.Load(0, level);
        PlayerPrefs.SetInt("hi_score", 5);
        PlayerPrefs.SetInt("numLoses", 3);
        World.Go(0);
        Assert.Equal(5, PlayerPrefs.GetInt("hi_score"));
        Assert.Equal(0, PlayerPrefs.GetInt("numLoses"));
    }

    [Fact]
    public void NewGameResetsTheScoreAndLoadsLevelOneOnce()
    {
        World.Load(0, level, level);
        PlayerPrefs.SetInt("score", 50);
        PlayerPrefs.SetInt("current_scene", 2);
        World.Send("GameStart", "onNewGame");
        Assert.Equal(0, PlayerPrefs.GetInt("score"));
        Assert.Equal(0, PlayerPrefs.GetInt("current_scene"));
        Assert.True(World.Sound("GameStart", 1).isPlaying);
        World.Run(1.4f);
        // A second press while the first is loading does not load again, and after 3.1 s the scene
        // is still 1.
        World.Send("GameStart", "onNewGame");
        World.Run(0.2f);
        Assert.Equal(1, World.Scene);
        World.Run(1.5f);
        Assert.Equal(1, World.Scene);
    }

    /// <summary>
    /// A saved 2 loads level 2, while 0 and 3 fall back to level 1.
    /// </summary>
    [Theory]
    [InlineData(2, 2)]
    [InlineData(0, 1)]
    [InlineData(3, 1)]
    public void ContinueLoadsTheSavedLevel(int saved, int loaded)
    {
        string prefs = System.IO.Path.GetTempFileName();
        World.Load(0, level, level);
        PlayerPrefs.Load(prefs);
        PlayerPrefs.SetInt("current_scene", saved);
        // The prefs are saved to a temp file and read back after a fresh load, so the title finds
        // the value when it starts.
        PlayerPrefs.Save();
        World.Load(0, level, level);
        PlayerPrefs.Load(prefs);
        World.Send("GameStart", "onContinue");
        World.Run(1.6f);
        Assert.Equal(loaded, World.Scene);
    }

    [Theory]
    [InlineData(1500, "new_hi_score", "NEW HI-SCORE : 1500")]
    [InlineData(900, "hi_score", "HI-SCORE : 1000")]
    public void GameEndShowsTheHiScoreAndReturnsToTheTitle(int score, string shown, string text)
    {
        World.Load(0, level);
        PlayerPrefs.SetInt("score", score);
        PlayerPrefs.SetInt("gameEndedTimes", 2);
        GameObject.Find("music").GetComponent<AudioSource>().Play();
        World.Go(2);
        // Entering the end screen adds one to gameEndedTimes and stops the music. It shows NEW
        // HI-SCORE for 1500, which beats the seeded 1000, and otherwise the stored hi score.
        Assert.Equal(3, PlayerPrefs.GetInt("gameEndedTimes"));
        Assert.Equal(text, World.Label("GameEnd/" + shown));
        Assert.Equal(text, World.Label("GameEnd/" + shown + "/front"));
        Assert.Null(GameObject.Find("GameEnd/" + (shown == "hi_score" ? "new_hi_score" : "hi_score")));
        Assert.False(GameObject.Find("music").GetComponent<AudioSource>().isPlaying);
        World.Run(19.8f);
        // It returns to the title between 19.8 and 20.1 s, with no second music object.
        Assert.Equal(2, World.Scene);
        World.Run(0.3f);
        Assert.Equal(0, World.Scene);
        Assert.Single(Object.FindObjectsOfType<AudioSource>(), a => a.name == "music");
    }
}
