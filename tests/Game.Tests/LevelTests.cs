/*
 * Plays scene 1 levels built with World.Floor through input and messages, then checks the rules
 * around them: refilling holes, score, winning, death and reload, pause, the HUD labels, the
 * camera, the target block and which bricks can be dug. Panel finds a child of the GameManager's
 * Canvas by name, and Walk holds the horizontal axis for a time and then releases it.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    static GameObject Panel(string name) { return GameObject.Find("GameManager").transform.FindChild("Canvas/" + name).gameObject; }

    static void Walk(float axis, float seconds)
    {
        Input.SetAxis("Horizontal", axis);
        World.Run(seconds);
        Input.SetAxis("Horizontal", 0);
    }

    [Fact]
    public void AHoleThatClosesOnHimKillsHim()
    {
        World.Load(1, World.Floor("          P"));
        // The player drops into the hole at column 11 to y 9, is still standing 7 s after the dig,
        // and is dead 0.6 s later when the brick refills over him.
        World.DigRight();
        World.Run(0.5f);
        Walk(1, 1);
        Assert.Equal(9, World.At.y, 3);
        World.Run(5.5f);
        Assert.Equal("stand", World.Anim("block_player"));
        World.Run(0.6f);
        Assert.Equal("dead", World.Anim("block_player"));
    }

    [Fact]
    public void GoldAndBonusAddToTheScoreUntilHeIsDead()
    {
        World.Load(1, World.Floor("          P$*  $"));
        Walk(1, 1.2f);
        // Within 1.2 s he takes the gold at column 11 and the bonus at 12: 11 points and one of
        // two pieces.
        Assert.Equal(11, PlayerPrefs.GetInt("score"));
        Assert.Equal("1/2", World.Label("pieces"));
        Assert.True(World.Sound("block_player", 2).isPlaying && World.Sound("block_player", 7).isPlaying);
        // Once he is dead, drop water and bonuses no longer change the score.
        World.Player.onDead();
        World.Player.onTakeDropWater(World.Player.gameObject);
        World.Player.onTakeBonus(World.Player.gameObject, 10);
        Assert.Equal(11, PlayerPrefs.GetInt("score"));
    }

    [Fact]
    public void TakingTheLastGoldWinsAndLoadsTheNextLevel()
    {
        World.Load(1, World.Floor("          P$$           E"), World.Floor("P$"));
        Input.SetAxis("Horizontal", 1);
        while (!Panel("LevelCompletePanel").activeInHierarchy) { Engine.Step(); }
        // The time bonus is 1000 over the seconds since load, cut to an int; for example 4 s gives
        // 250. The score adds it to two gold and ten more.
        int bonus = (int)(1000 / Time.timeSinceLevelLoad);
        Assert.Equal("TIME BONUS : " + bonus, World.Label("time_bonus"));
        Assert.Equal(2 + bonus + 10, PlayerPrefs.GetInt("score"));
        Assert.Equal("win", World.Anim("block_player"));
        Assert.Equal(0, World.Get<EnemyController>("Enemies/enemy").speed);
        // The next level loads between 4.9 and 5.1 s after the win and is saved as current_scene.
        World.Run(4.9f);
        Assert.Equal(1, World.Scene);
        World.Run(0.2f);
        Assert.Equal(2, World.Scene);
        Assert.Equal(2, PlayerPrefs.GetInt("current_scene"));
        World.Run(0.5f);
        World.Send("GameManager", "onNextLevel");
        Engine.Step();
        Assert.Equal(3, World.Scene);
    }

    [Fact]
    public void DeathReloadsTheLevelWithTheScoreItBeganWith()
    {
        World.Load(1, World.Floor("          P$   $"));
        // The score is set before the level is entered again, so the level begins with 5. Gold
        // raises it to 6, and death puts it back to 5.
        PlayerPrefs.SetInt("score", 5);
        World.Go(1);
        GameObject music = new GameObject("music");
        music.AddComponent<AudioSource>().Play();
        Walk(1, 0.6f);
        Assert.Equal(6, PlayerPrefs.GetInt("score"));
        World.Player.onDead();
        Assert.Equal("dead", World.Anim("block_player"));
        Assert.True(World.Sound("block_player", 0).isPlaying);
        Assert.False(music.GetComponent<AudioSource>().isPlaying);
        World.Run(2.9f);
        Assert.Equal("dead", World.Anim("block_player"));
        World.Run(0.2f);
        Assert.Equal("stand", World.Anim("block_player"));
        Assert.Equal(5, PlayerPrefs.GetInt("score"));
        Assert.Equal("0/2", World.Label("pieces"));
    }

    [Fact]
    public void PauseStopsTimeAndSwapsThePanels()
    {
        World.Load(1, World.Floor("          P"));
        Input.ReleaseKey(KeyCode.Space);
        World.Run(0.1f);
        Input.SetAxis("Horizontal", 1);
        World.Send("GameManager", "onPause");
        // With timeScale at 0 nothing moves for 10 s, while the Space dig made before the pause
        // has already opened column 9.
        Vector3 at = World.At;
        World.Run(10);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(at, World.At);
        Assert.True(World.Grid[1][9].duged);
        Assert.True(Panel("PausePanel").activeInHierarchy && !Panel("GameplayMenuPanel").activeInHierarchy);
        World.Send("GameManager", "onPause");
        World.Run(0.4f);
        Assert.Equal(1, Time.timeScale);
        Assert.True(World.At.x > at.x);
        Assert.True(!Panel("PausePanel").activeInHierarchy && Panel("GameplayMenuPanel").activeInHierarchy);
    }

    [Fact]
    public void TheHudShowsEachChange()
    {
        World.Load(1, World.Floor("P$$$"));
        PlayerPrefs.SetInt("hi_score", 1000);
        // Adding 7 sets both the score and the bonus label, and each label has a /front copy with
        // the same text.
        World.Get<GameManager>("GameManager").addScore(7, false, Vector3.zero);
        foreach ((string label, string text) in new[] { ("score", "SCORE : 7"), ("hi_score", "1000"), ("bonus", "BONUS : 7"), ("level", "LEVEL : 1"), ("pieces", "0/3") })
        {
            Assert.Equal(text, World.Label(label));
            Assert.Equal(text, World.Label(label + "/front"));
        }
    }

    [Fact]
    public void TheCameraEasesTowardThePlayerWithinItsLimits()
    {
        World.Load(1, World.Floor("  P"));
        World.Run(0.1f);
        Vector3 cam = GameObject.Find("Main Camera").transform.position;
        // The player is at x -18, but the camera stops at -15. It is still between 0 and -15 after
        // 0.1 s.
        Assert.True(cam.x < 0 && cam.x > -15);
        World.Run(3);
        cam = GameObject.Find("Main Camera").transform.position;
        Assert.Equal(-15, cam.x, 2);
        Assert.Equal(5, cam.y, 2);
        Assert.Equal(-100, cam.z, 2);
    }

    [Fact]
    public void ArrowKeysMoveTheTargetBlockOnceThePlayerStops()
    {
        World.Load(1, World.Floor("", "          P"));
        World.Run(0.1f);
        BlocksManager blocks = World.Get<BlocksManager>("BlocksManager");
        BlocksManager.block start = blocks.targetBlock;
        Assert.Same(World.Grid[1][10], start);
        // Dead, he stands still, which lets the arrows move the target. From (1, 10): up to row 0,
        // the second up is lost, right, down and left twice end at (1, 9).
        World.Player.onDead();
        foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.LeftArrow })
        {
            Input.ReleaseKey(key);
            Engine.Step();
        }
        Assert.Same(start.left_block, blocks.targetBlock);
    }

    [Fact]
    public void OnlyAPlainBrickWithNothingAboveIsDuggable()
    {
        World.Load(1, World.Floor("", "  #H", " @###"));
        World.Run(0.1f);
        var row = World.Grid[2];
        // Row 2: column 1 is solid, column 2 has a brick over it and column 3 a stair, so only
        // column 4 is clear above.
        Assert.False(row[1].isDuggable());
        Assert.False(row[2].isDuggable());
        Assert.True(row[4].isDuggable());
        row[4].onDug();
        Assert.False(row[4].isDuggable());
        // A dug brick is duggable again only after it refills, between 7.1 and 7.4 s.
        World.Run(7.1f);
        Assert.False(row[4].isDuggable());
        World.Run(0.3f);
        Assert.True(row[4].isDuggable());
        Assert.False(World.Grid[2][3].isDuggable());
    }
}
