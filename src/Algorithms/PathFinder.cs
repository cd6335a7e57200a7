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

        List<PathFinderNode> FindPath(Point start, Point end, bool bTwoByTwoWalker);
    }

    /// <summary>
    /// A* search over a grid of cells, stepping up, down, left and right. A combatant is 64 pixels
    /// square and stands on 2x2 cells of the combat board, named by its top-left cell, so combat
    /// asks for a two-by-two walker; a party on the world map covers one cell.
    /// </summary>
    public class PathFinder : IPathFinder
    {
        private static readonly Point[] m_Steps = { new Point(0, -1), new Point(0, 1), new Point(-1, 0), new Point(1, 0) };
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
        public List<PathFinderNode> FindPath(Point start, Point end, bool bTwoByTwoWalker)
        {
            int size = bTwoByTwoWalker ? 2 : 1;
            int width = m_Grid.GetLength(0);
            int height = m_Grid.GetLength(1);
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
            open.Add(Tuple.Create(Estimate(start, end), order++, start));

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

                foreach (Point step in m_Steps)
                {
                    Point next = new Point(current.X + step.X, current.Y + step.Y);
                    if (!IsOpen(next, size) || closed[next.X, next.Y])
                        continue;
                    int newCost = cost[current.X, current.Y] + 1;
                    if (newCost < cost[next.X, next.Y])
                    {
                        cost[next.X, next.Y] = newCost;
                        parent[next.X, next.Y] = current;
                        open.Add(Tuple.Create(newCost + Estimate(next, end), order++, next));
                    }
                }
            }
            return null;
        }

        /// <summary>True when every cell a walker of size x size cells covers from p lies open on the grid.</summary>
        private bool IsOpen(Point p, int size)
        {
            if (p.X < 0 || p.Y < 0 || p.X + size > m_Grid.GetLength(0) || p.Y + size > m_Grid.GetLength(1))
                return false;
            for (int x = p.X; x < p.X + size; x++)
                for (int y = p.Y; y < p.Y + size; y++)
                    if (m_Grid[x, y] == 0)
                        return false;
            return true;
        }

        /// <summary>The Manhattan distance, which never overestimates a four-direction walk.</summary>
        private static int Estimate(Point a, Point b)
        {
            return Math.Abs(a.X - b.X) + Math.Abs(a.Y - b.Y);
        }
    }
}
