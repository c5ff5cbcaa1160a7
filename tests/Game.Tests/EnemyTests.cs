/*
 * Checks path search on the block grid and enemy behaviour in small levels: chasing and climbing
 * toward the player, falling into a dug hole and climbing out, and freezing when the player dies.
 * Path wraps getShortestPathToBlock and gives the filled list, or null when the search fails.
 * Allowed restates the move rules that every step of a path must keep.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Block = BlocksManager.block;

public class EnemyTests
{
    /// <summary>
    /// Stairs fill column 4 of rows 2 to 4, and block (4, 1) is walled in by solid bricks on the
    /// left, right and above.
    /// </summary>
    static readonly string[] field = World.Floor("", "", "    H", " @  H", "@ @ H");

    static List<Block> Path(Block from, Block to, bool shortest = false, int budget = 1000)
    {
        var path = new List<Block>();
        int calls = 0;
        return Block.getShortestPathToBlock(from, to, path, ref calls, shortest, budget) ? path : null;
    }

    static bool Allowed(Block a, Block b)
    {
        // A sideways step is also allowed over a dug block below, if the target is empty, a stair
        // or a bar.
        bool hole = a.down_block != null && a.down_block.duged && (b.isEmptyBlock() || b.isStairBlock() || b.isBarreBlock());
        return (b == a.left_block && (a.allows_move_left || hole)) || (b == a.right_block && (a.allows_move_right || hole))
            || (b == a.up_block && a.allows_move_up) || (b == a.down_block && a.allows_move_down);
    }

    [Fact]
    public void PathSearchFindsAllowedPathsAndFreesItsSlot()
    {
        World.Load(1, field);
        World.Run(0.1f);
        var grid = World.Grid;
        Block from = grid[4][10], to = grid[1][4];
        List<Block> first = Path(from, to);
        Assert.Same(from, first[0]);
        Assert.Same(to, first[first.Count - 1]);
        for (int i = 1; i < first.Count; i++) { Assert.True(Allowed(first[i - 1], first[i])); }
        Assert.True(Path(from, to, true).Count <= first.Count);
        Assert.Equal(first, Path(from, to));
        // A budget of 3 calls is too small for this path, so the search fails.
        Assert.Null(Path(from, to, false, 3));
        Assert.Null(Path(from, grid[4][1]));
        // Four steps along the row give five blocks, counting both ends.
        Assert.Equal(5, Path(from, grid[4][14]).Count);
        Assert.Equal(5, Path(from, grid[4][6]).Count);
        // Ten search slots go out as 0 to 9, then -1 until reset. The Path calls above left all of
        // them free.
        for (int i = 0; i < 10; i++) { Assert.Equal(i, grid.getFreeSearchThread()); }
        Assert.Equal(-1, grid.getFreeSearchThread());
        grid.reset_search_threads();
        Assert.Equal(0, grid.getFreeSearchThread());
    }

    [Fact]
    public void PathSearchStepsSidewaysOverAnOpenHole()
    {
        World.Load(1, World.Floor(""));
        World.Run(0.1f);
        Block above = World.Grid[0][5];
        above.down_block.onDug();
        Assert.False(above.allows_move_right);
        // Digging below removes the right move flag, yet the hole rule still gives a two-block
        // path.
        Assert.Equal(2, Path(above, above.right_block).Count);
    }

    [Fact]
    public void EnemyChasesThePlayerAndCatchesHim()
    {
        World.Load(1, World.Floor("", "   P", "   H", "   H", "   H      E"));
        World.Run(1);
        Transform enemy = GameObject.Find("Enemies/enemy").transform;
        // Column c sits at x = c − 20 here, so in one second the enemy has gone from -10 to -12.5,
        // facing left with a negative mesh scale.
        Assert.Equal(-12.5f, enemy.position.x, 1);
        Assert.Equal("walk", World.Anim("Enemies/enemy"));
        Assert.True(enemy.FindChild("mesh").localScale.x < 0);
        World.Run(3);
        Assert.Equal("grimp", World.Anim("Enemies/enemy"));
        World.Run(1.5f);
        Assert.Equal("dead", World.Anim("block_player"));
    }

    [Fact]
    public void EnemyFallsInAHoleAndClimbsOutThreeSecondsLater()
    {
        World.Load(1, World.Floor("          P        E"));
        World.DigRight();
        Block hole = World.Grid[1][11];
        Transform enemy = GameObject.Find("Enemies/enemy").transform;
        while (enemy.position.y > 9.5f) { Engine.Step(); }
        // The enemy lying in the hole leaves it neither dug nor recovered, and the player can walk
        // across it.
        Assert.True(!hole.duged && !hole.recovered);
        Assert.Equal("catch", World.Anim("Enemies/enemy"));
        Input.SetAxis("Horizontal", 1);
        World.Run(1);
        Assert.True(World.At.x > -8.5f);
        Assert.Equal("walk", World.Anim("block_player"));
        World.Run(1.9f);
        // The enemy climbs out about three seconds after falling in: still at y 9 after 2.9 s, at
        // 10 by 3.1 s.
        Assert.Equal(9, enemy.position.y, 3);
        World.Run(0.2f);
        Assert.Equal(10, enemy.position.y, 3);
    }

    [Fact]
    public void EnemiesFreezeWhenThePlayerDies()
    {
        World.Load(1, World.Floor("  E       P         E"));
        World.Run(0.5f);
        World.Player.onDead();
        Engine.Step();
        var enemies = Object.FindObjectsOfType<EnemyController>();
        Vector3 at = enemies[1].transform.position;
        World.Run(1);
        Assert.Equal(2, enemies.Length);
        Assert.All(enemies, e => Assert.Equal(0, e.speed));
        Assert.Equal(at, enemies[1].transform.position);
    }
}
