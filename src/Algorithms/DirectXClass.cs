/*
 * Declares the heuristic options and node-state flags in the Algorithms namespace, plus global
 * timer commands; PathFinderNodeType values are distinct powers of two, so they can combine as
 * flags.
 */
namespace Algorithms
{
    public enum HeuristicFormula : int
    {
        Manhattan = 1,
        MaxDXDY = 2,
        DiagonalShortCut = 3,
        Euclidean = 4,
        EuclideanNoSQR = 5,
        Custom1 = 6
    }
    public enum PathFinderNodeType : int
    {
        Start = 1,
        End = 2,
        Open = 4,
        Close = 8,
        Current = 16,
        Path = 32
    }
}

public enum DirectXTimer : int
{
    Reset = 0,
    Start = 1,
    Stop = 2,
    Advance = 3,
    GetAbsoluteTime = 4,
    GetApplicationTime = 5,
    GetElapsedTime = 6
}
