/*
 * Holds the result of overlapping two lines: a flag and the overlapping segment on each line; the
 * no-overlap value has the flag false and both segments set to Line2D.Invalid.
 */
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Intersect;

public readonly struct Overlap2D
{
    public bool IsOverlapping { get; }

    public Line2D OverlapA { get; }

    public Line2D OverlapB { get; }

    public Overlap2D(bool isOverlapping, Line2D overlapA, Line2D overlapB)
    {
        IsOverlapping = isOverlapping;
        OverlapA = overlapA;
        OverlapB = overlapB;
    }

    public static Overlap2D GetNoOverlap()
    {
        return new Overlap2D(false, Line2D.Invalid, Line2D.Invalid);
    }
}
