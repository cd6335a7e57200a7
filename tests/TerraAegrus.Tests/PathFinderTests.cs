/*
 * Checks the grid path search on small open grids with walls cut in: a route found around a wall,
 * null when the goal is sealed off, and a one-cell gap that passes only with the last argument
 * false. Grids are indexed [x, y], with 1 for open and 0 for wall.
 */
using System.Drawing;
using Algorithms;
using Xunit;

public class PathFinderTests
{
    private static byte[,] OpenGrid(int width, int height)
    {
        byte[,] grid = new byte[width, height];
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                grid[x, y] = 1;
        return grid;
    }

    [Fact]
    public void FindsAWayAroundAWallStepByStep()
    {
        byte[,] grid = OpenGrid(5, 5);
        for (int y = 0; y < 4; y++)
            grid[2, y] = 0;

        var path = new PathFinder(grid).FindPath(new Point(0, 0), new Point(4, 0), false);

        Assert.Equal(new Point(0, 0), new Point(path[0].X, path[0].Y));
        Assert.Equal(new Point(4, 0), new Point(path[path.Count - 1].X, path[path.Count - 1].Y));
        // The wall covers x = 2 for y 0 to 3, so the route goes down 4, across 4 and up 4: 12
        // steps plus the start makes 13 points.
        Assert.Equal(13, path.Count);
        for (int i = 1; i < path.Count; i++)
        {
            Assert.NotEqual(0, grid[path[i].X, path[i].Y]);
            Assert.Equal(1, System.Math.Abs(path[i].X - path[i - 1].X) + System.Math.Abs(path[i].Y - path[i - 1].Y));
        }
    }

    [Fact]
    public void ReturnsNullWhenTheGoalIsWalledIn()
    {
        byte[,] grid = OpenGrid(5, 5);
        grid[3, 2] = grid[1, 2] = grid[2, 1] = grid[2, 3] = 0;

        // The goal's diagonal neighbours stay open, so null also shows no diagonal step is taken.
        Assert.Null(new PathFinder(grid).FindPath(new Point(0, 0), new Point(2, 2), false));
    }

    [Fact]
    public void ATwoByTwoWalkerDoesNotSqueezeThroughAOneCellGap()
    {
        byte[,] grid = OpenGrid(6, 6);
        for (int y = 0; y < 6; y++)
            grid[3, y] = 0;
        grid[3, 2] = 1;

        Assert.NotNull(new PathFinder(grid).FindPath(new Point(0, 2), new Point(4, 2), false));
        Assert.Null(new PathFinder(grid).FindPath(new Point(0, 2), new Point(4, 2), true));
    }
}
