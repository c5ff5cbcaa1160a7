/*
 * Loads a five-row map into scene 1, lets the grid build for 0.1 s and checks the block kind for
 * each map character, the neighbour links and the moves each block allows.
 */
using UnityEngine;
using Xunit;

public class BlocksTests
{
    [Fact]
    public void StartBuildsTheGridFromTheFourHolders()
    {
        World.Load(1, new[] { "", "", "  H", " @# -", "####" });
        World.Run(0.1f);
        var grid = World.Grid;
        // The grid is 20 by 40 even though the map is five short rows.
        Assert.Equal(20, grid.rows.Count);
        Assert.Equal(40, grid[0].blocks.Count);
        Assert.True(grid[2][2].isStairBlock());
        Assert.True(grid[3][1].isSolidBrickBlock());
        Assert.True(grid[3][2].isBrickBlock());
        Assert.True(grid[3][4].isBarreBlock());
        Assert.Same(grid[3][2], grid[2][2].down_block);
        Assert.Same(grid[3][3], grid[3][2].right_block);
        Assert.True(grid[2][2].allows_move_up);
        Assert.True(grid[2][1].allows_move_left && grid[2][1].allows_move_right);
        Assert.False(grid[2][1].allows_move_down);
        Assert.True(grid[3][4].allows_move_left && grid[3][4].allows_move_right);
        Assert.True(grid[3][4].allows_move_down);
    }
}
