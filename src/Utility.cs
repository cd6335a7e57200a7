using System;
using System.Diagnostics;
using System.Drawing;

/// <summary>
/// Random numbers, distances and the frame timer shared by the whole game.
/// </summary>
public static class Utility
{
    public static Random Rnd = new Random();

    private static readonly Stopwatch m_Clock = Stopwatch.StartNew();
    private static double m_LastElapsedTime = 0;
    private static uint m_Frames = 0;

    /// <summary>Returns 1 or -1 with equal chance.</summary>
    public static int plusMinusOne()
    {
        return Rnd.Next(2) == 0 ? -1 : 1;
    }

    /// <summary>A whole number from min to max, both included.</summary>
    public static int randomRange(int min, int max)
    {
        return Rnd.Next(min, max + 1);
    }

    /// <summary>A number from min up to max.</summary>
    public static double randomRange(double min, double max)
    {
        return min + Rnd.NextDouble() * (max - min);
    }

    public static double DistanceBetweenPoints(Point a, Point b)
    {
        double dx = a.X - b.X;
        double dy = a.Y - b.Y;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// The game clock in seconds. GetElapsedTime gives the time since its last call, which the
    /// render loop uses as the length of a frame; the other modes give the clock.
    /// </summary>
    public static float Timer(DirectXTimer command)
    {
        double time = m_Clock.Elapsed.TotalSeconds;
        if (command != DirectXTimer.GetElapsedTime)
            return (float)time;
        double elapsed = time - m_LastElapsedTime;
        m_LastElapsedTime = time;
        return (float)elapsed;
    }

    /// <summary>Counts frames and sets TerraAegrus.CurrentFrameRate once a second.</summary>
    public static void UpdateFrameStats()
    {
        m_Frames++;
        double time = Timer(DirectXTimer.GetAbsoluteTime);
        if (time - TerraAegrus.LastStatsUpdateTime > 1.0)
        {
            TerraAegrus.CurrentFrameRate = (float)((m_Frames - TerraAegrus.LastStatsUpdateFrames) / (time - TerraAegrus.LastStatsUpdateTime));
            TerraAegrus.LastStatsUpdateTime = time;
            TerraAegrus.LastStatsUpdateFrames = m_Frames;
        }
    }
}
