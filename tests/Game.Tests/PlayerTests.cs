/*
 * Drives the player in one-level maps through the input axes, the Space key and the on-screen
 * buttons. It then checks where he ends up, which animation and sound play, and how a dug brick
 * refills. Facing is the sign of the mesh's x scale, positive when he faces right.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static float Facing { get { return World.Player.transform.FindChild("mesh").localScale.x; } }

    [Fact]
    public void WalksFacingItsWayAndStopsAtABrick()
    {
        World.Load(1, World.Floor("          P   #"));
        Input.SetAxis("Horizontal", 1);
        World.Run(0.5f);
        Assert.Equal("walk", World.Anim("block_player"));
        Assert.True(Facing > 0);
        World.Run(3);
        // The brick at column 14 stops him at column 13, x -7.
        Assert.Equal(-7, World.At.x, 3);
        Input.SetAxis("Horizontal", -1);
        World.Run(0.2f);
        Assert.True(Facing < 0 && World.At.x < -7);
    }

    [Fact]
    public void ClimbsStairsAndStepsOffTheTop()
    {
        World.Load(1, World.Floor("", "          H##", "          H", "         PH@"));
        Input.SetAxis("Horizontal", 1);
        World.Run(1);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 1);
        World.Run(0.5f);
        // Walking right puts him on the stair at x -10. Climbing takes him to y 10, the row above
        // its top, and down to y 7 at its foot; from the top he walks right onto the bricks.
        Assert.Equal(-10, World.At.x, 3);
        World.Run(3);
        Assert.Equal(10, World.At.y, 3);
        Input.SetAxis("Vertical", -1);
        World.Run(3);
        Assert.Equal(7, World.At.y, 3);
        Input.SetAxis("Vertical", 1);
        World.Run(3);
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 1);
        World.Run(0.6f);
        Assert.True(World.At.x > -9);
        Assert.Equal(10, World.At.y, 3);
    }

    [Fact]
    public void MovesAlongABarAndDropsFromIt()
    {
        World.Load(1, World.Floor("", "         P----", "         #", ""));
        Input.SetAxis("Horizontal", 1);
        World.Run(1);
        Assert.Equal("barre", World.Anim("block_player"));
        // On the bar he stays at y 9. Pressing down drops him two rows onto the floor at y 7.
        Assert.Equal(9, World.At.y, 3);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", -1);
        World.Run(2);
        Assert.Equal(7, World.At.y, 3);
    }

    [Fact]
    public void FallsOffALedgeUntilABrickHoldsHim()
    {
        World.Load(1, World.Floor("", "         P", "         #", ""));
        // Stepping left off the brick at column 9, he falls with sound 5 playing and lands at y 7.
        Input.SetAxis("Horizontal", -1);
        World.Run(0.6f);
        Input.SetAxis("Horizontal", 0);
        Assert.Equal("fall", World.Anim("block_player"));
        Assert.True(World.Sound("block_player", 5).isPlaying);
        World.Run(2);
        Assert.Equal(7, World.At.y, 3);
    }

    [Fact]
    public void OnScreenButtonsMoveAndDig()
    {
        World.Load(1, World.Floor("          P"));
        Scenes.Press("RightButton", true);
        World.Run(0.3f);
        // Releasing the button stops him at once, and x no longer changes over the next 0.3 s.
        Scenes.Press("RightButton", false);
        Engine.Step();
        float x = World.At.x;
        World.Run(0.3f);
        Assert.True(x > -10 && World.At.x == x);
        Scenes.Press("CruzeButton", true);
        World.Run(0.1f);
        // Either brick may be dug, since the walk may have moved him a column.
        Assert.True(World.Grid[1][11].duged || World.Grid[1][12].duged);
    }

    [Fact]
    public void DigsTheBrickDiagonallyBelowAndItRefills()
    {
        World.Load(1, World.Floor("          P"));
        World.DigRight();
        World.Run(0.1f);
        float x = World.At.x;
        var hole = World.Grid[1][11];
        Assert.True(hole.duged && !hole.obj.activeInHierarchy);
        Assert.NotNull(GameObject.Find("brick_dig(Clone)"));
        Assert.Equal("dig", World.Anim("block_player"));
        // The block over the hole lets him drop into it but no longer lets him step right onto it.
        Assert.True(hole.up_block.allows_move_down && !hole.up_block.allows_move_right);
        Input.SetAxis("Horizontal", -1);
        World.Run(0.15f);
        // He cannot walk during the dig.
        Assert.Equal(x, World.At.x);
        Input.SetAxis("Horizontal", 0);
        World.Run(6.7f);
        // The hole stays open about 6.95 s. Then the refill effect plays, and within 0.35 s the
        // brick is back and recovered.
        Assert.True(hole.duged);
        World.Run(0.1f);
        Assert.False(hole.duged);
        Assert.NotNull(GameObject.Find("brick_refill(Clone)"));
        Assert.False(hole.obj.activeInHierarchy);
        World.Run(0.35f);
        Assert.True(hole.obj.activeInHierarchy && hole.recovered);
    }
}
