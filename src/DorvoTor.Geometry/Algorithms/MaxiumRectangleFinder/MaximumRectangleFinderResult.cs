/*
 * Holds one rectangle as row and column bounds plus an area, which the caller either passes in or
 * leaves to be computed from the bounds.
 */
namespace DorvoTor.Geometry.Algorithms.MaxiumRectangleFinder;

public class MaximumRectangleFinderResult
{
    public int FromRow { get; }
    public int FromColumn { get; }
    public int ToRow { get; }
    public int ToColumn { get; }
    public int Area { get; }

    public MaximumRectangleFinderResult(int fromRow, int fromColumn, int toRow, int toColumn)
    {
        FromColumn = fromColumn;
        FromRow = fromRow;
        ToColumn = toColumn;
        ToRow = toRow;
        Area = GetArea();

    }

    public MaximumRectangleFinderResult(int fromRow, int fromColumn, int toRow, int toColumn, int area)
    {
        FromColumn = fromColumn;
        FromRow = fromRow;
        ToColumn = toColumn;
        ToRow = toRow;
        Area = area;
    }

    /// <summary>
    /// Multiplies the row difference by the column difference, so (2,1) to (4,5) gives 2 * 4 = 8;
    /// the five-argument constructor skips this and stores the value it is given.
    /// </summary>
    private int GetArea()
    {
        var rowDepth = ToRow - FromRow;
        var colDepth = ToColumn - FromColumn;
        return rowDepth * colDepth;
    }

    public string Log()
    {
        return $"Max rect2 is: Pfrom ({FromRow},{FromColumn}) Pto ({ToRow},{ToColumn}) Area ({Area})";
    }
}
