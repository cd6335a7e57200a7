using System;
using System.Collections.Generic;
using System.Drawing;

namespace Algorithms
{
    public struct PathFinderNode
    {
        public int X;
        public int Y;

        public PathFinderNode(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public interface IPathFinder
    {
        /// <summary>The grid searched, indexed [x, y]: 0 is blocked, anything else is open.</summary>
        byte[,] Grid { get; }

        List<PathFinderNode> FindPath(Point start, Point end, bool fourDirectionsOnly);
    }

    /// <summary>
    /// A* search over a grid of cells. Combat asks for steps in the four directions only (its
    /// combatants cannot move diagonally); the world map's chasing parties may step diagonally.
    /// </summary>
    public class PathFinder : IPathFinder
    {
        private static readonly Point[] m_Steps = { new Point(0, -1), new Point(0, 1), new Point(-1, 0), new Point(1, 0),
                                                    new Point(-1, -1), new Point(1, -1), new Point(-1, 1), new Point(1, 1) };
        private readonly byte[,] m_Grid;

        public PathFinder(byte[,] grid)
        {
            m_Grid = grid;
        }

        public byte[,] Grid
        {
            get { return m_Grid; }
        }

        /// <summary>
        /// Returns the cells from start to end, both included, or null when no way exists.
        /// </summary>
        public List<PathFinderNode> FindPath(Point start, Point end, bool fourDirectionsOnly)
        {
            int width = m_Grid.GetLength(0);
            int height = m_Grid.GetLength(1);
            int stepCount = fourDirectionsOnly ? 4 : 8;
            int[,] cost = new int[width, height];
            Point[,] parent = new Point[width, height];
            bool[,] closed = new bool[width, height];
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    cost[x, y] = int.MaxValue;

            // Open cells ordered by estimated total cost, then by insertion so equal costs stay stable.
            SortedSet<Tuple<int, int, Point>> open = new SortedSet<Tuple<int, int, Point>>(
                Comparer<Tuple<int, int, Point>>.Create((a, b) => a.Item1 != b.Item1 ? a.Item1.CompareTo(b.Item1) : a.Item2.CompareTo(b.Item2)));
            int order = 0;
            cost[start.X, start.Y] = 0;
            open.Add(Tuple.Create(Estimate(start, end, fourDirectionsOnly), order++, start));

            while (open.Count > 0)
            {
                Point current = open.Min.Item3;
                open.Remove(open.Min);
                if (closed[current.X, current.Y])
                    continue;
                closed[current.X, current.Y] = true;

                if (current == end)
                {
                    List<PathFinderNode> path = new List<PathFinderNode>();
                    for (Point p = end; p != start; p = parent[p.X, p.Y])
                        path.Insert(0, new PathFinderNode(p.X, p.Y));
                    path.Insert(0, new PathFinderNode(start.X, start.Y));
                    return path;
                }

                for (int i = 0; i < stepCount; i++)
                {
                    Point next = new Point(current.X + m_Steps[i].X, current.Y + m_Steps[i].Y);
                    if (next.X < 0 || next.Y < 0 || next.X >= width || next.Y >= height)
                        continue;
                    if (m_Grid[next.X, next.Y] == 0 || closed[next.X, next.Y])
                        continue;
                    int newCost = cost[current.X, current.Y] + 1;
                    if (newCost < cost[next.X, next.Y])
                    {
                        cost[next.X, next.Y] = newCost;
                        parent[next.X, next.Y] = current;
                        open.Add(Tuple.Create(newCost + Estimate(next, end, fourDirectionsOnly), order++, next));
                    }
                }
            }
            return null;
        }

        private static int Estimate(Point a, Point b, bool fourDirectionsOnly)
        {
            int dx = Math.Abs(a.X - b.X);
            int dy = Math.Abs(a.Y - b.Y);
            return fourDirectionsOnly ? dx + dy : Math.Max(dx, dy);
        }
    }
}
