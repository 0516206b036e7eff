/*
 * Finds where two straight segments overlap when they lie on a common line, and returns the shared
 * part as one segment on each line. Run first checks parallelism and collinearity. It then
 * classifies lineB's two end points as behind, within or ahead of lineA along lineA's direction,
 * maps that pair of relations to the overlap's end points, and projects each end point onto the
 * other line. Run_GetInterval reruns this and turns the result into parameter intervals. Both
 * tolerances are fixed at construction and shared by every step.
 */
using DorvoTor.Geometry.Enums;
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Intersect;

internal class Line2DOverlapper
{
    /// <summary>
    /// Records which line an overlap end point was taken from, so that the other line gets the
    /// projected point; None goes with invalid end points.
    /// </summary>
    private enum OverlapLineType
    {
        None,
        LineA,
        LineB
    }

    /// <summary>
    /// Where a point falls along lineA's direction: before its start, past its end, or within its
    /// extent with the ends included.
    /// </summary>
    private enum PointRelationToLine
    {
        Behind,
        Ahead,
        Coincident
    }

    private readonly Line2D _lineA;

    private readonly Line2D _lineB;

    /// <summary>
    /// Angle tolerance for the parallel tests and for choosing lineA's direction.
    /// </summary>
    private readonly double _angleTolernace;

    /// <summary>
    /// Distance tolerance for the collinearity test and for treating two end points as duplicates.
    /// </summary>
    private readonly double _distanceFromLineTolerance;

    public Line2DOverlapper(Line2D lineA, Line2D lineB, double angleTolernace, double distanceFromLineTolerance)
    {
        _lineA = lineA;
        _lineB = lineB;
        _angleTolernace = angleTolernace;
        _distanceFromLineTolerance = distanceFromLineTolerance;
    }

    public Overlap2D Run()
    {
        var prallelity = _lineA.IsParallelTo(_lineB, _angleTolernace);

        // Only lineB's start is tested against lineA here, together with the parallelity found
        // above; lines that fail this get no overlap.
        if (!_lineA.IsCollinear(prallelity, _lineB.Start, _distanceFromLineTolerance))
        {
            return Overlap2D.GetNoOverlap();
        }

        // The direction decides which coordinate, X or Y, orders points in
        // CalculatePointLineRelationship.
        var lineDirection = _lineA.GetLineDirection(_angleTolernace);

        var startRelationToLine = CalculatePointLineRelationship(_lineA, lineDirection, _lineB.Start, _distanceFromLineTolerance);
        var endRelationToLine = CalculatePointLineRelationship(_lineA, lineDirection, _lineB.End, _distanceFromLineTolerance);

        var endPoints = DiscoverEndPoints(_lineA, _lineB, startRelationToLine, endRelationToLine, _distanceFromLineTolerance);

        var overlaps = CreateSegmentsOnBothLines(endPoints);
        // Invalid segments come from the cases where the lines only touch at a point or where
        // lineB lies wholly on one side of lineA.
        if (!overlaps.lineB.IsValid || !overlaps.lineA.IsValid)
        {
            return Overlap2D.GetNoOverlap();
        }

        return new Overlap2D(true, overlaps.lineA, overlaps.lineB);
    }

    /// <summary>
    /// Gives the overlap as parameter ranges on lineA and lineB, or two Interval.Invalid values
    /// when there is no overlap. Each interval is built from the closest parameters of its overlap
    /// segment's start and end, in that order.
    /// </summary>
    public (Interval a, Interval b) Run_GetInterval()
    {
        var overlap = Run();

        if(!overlap.IsOverlapping)
        {
            return (Interval.Invalid, Interval.Invalid);
        }


        var paramAFrom = _lineA.ClosestParameter(overlap.OverlapA.Start);
        var paramATo = _lineA.ClosestParameter(overlap.OverlapA.End);

        var paramBFrom = _lineB.ClosestParameter(overlap.OverlapB.Start);
        var paramBTo = _lineB.ClosestParameter(overlap.OverlapB.End);

        var intervalA = new Interval(paramAFrom, paramATo);
        var intervalB = new Interval(paramBFrom, paramBTo);

        return (intervalA, intervalB);
    }

    /// <summary>
    /// Builds the overlap on each line from the two end points. A point taken from lineA is kept
    /// for lineA's segment (p1, p2) and projected with ClosestPoint onto lineB (p3, p4), and the
    /// reverse holds for points taken from lineB. Each segment is then reversed if it runs against
    /// its own line. Example: lineA (0,0)-(10,0) and lineB (12,0)-(5,0) give from (5,0) on B and to
    /// (10,0) on A, so both segments start as (5,0)-(10,0); lineB's segment is reversed to
    /// (10,0)-(5,0) because it runs against lineB.
    /// </summary>
    private (Line2D lineA, Line2D lineB) CreateSegmentsOnBothLines((Point2D from, Point2D to, OverlapLineType overlapLineTypeForStart, OverlapLineType overlapLineTypeForEnd) endPoints)
    {
        // Invalid end points from DiscoverEndPoints pass straight through as invalid segments.
        if(!endPoints.from.IsValid || !endPoints.to.IsValid)
        {
            return (Line2D.Invalid, Line2D.Invalid);
        }

        Point2D p1;
        Point2D p3;

        if (endPoints.overlapLineTypeForStart == OverlapLineType.LineA)
        {
            p1 = endPoints.from;
            p3 = _lineB.ClosestPoint(p1);
        }
        else
        {
            p3 = endPoints.from;
            p1 = _lineA.ClosestPoint(p3);
        }

        Point2D p2;
        Point2D p4;

        if(endPoints.overlapLineTypeForEnd == OverlapLineType.LineA)
        {
            p2 = endPoints.to;
            p4 = _lineB.ClosestPoint(p2);
        }
        else
        {
            p4 = endPoints.to;
            p2 = _lineA.ClosestPoint(p4);
        }

        var line1 = new Line2D(p1, p2);
        var line2 = new Line2D(p3, p4);

        if(line1.IsParallelTo(_lineA, _angleTolernace) == Prallelity.AntiParallel)
        {
            line1 = line1.Reverse();
        }

        if (line2.IsParallelTo(_lineB, _angleTolernace) == Prallelity.AntiParallel)
        {
            line2 = line2.Reverse();
        }

        return (line1, line2);
    }

    /// <summary>
    /// Compares only one coordinate against lineA's end points, using strict inequalities, so a
    /// point exactly at Start or End counts as Coincident. Right-going directions use X with
    /// smaller X behind, and left-going ones mirror this. Vertical ones use Y, with larger Y behind
    /// for DownVertical and smaller Y behind for UpVertical. Example: if lineA (0,0)-(10,0) is
    /// RightHorizontal, then (12,0) is Ahead and (5,0) is Coincident.
    /// </summary>
    private PointRelationToLine CalculatePointLineRelationship(Line2D line, Line2D.LineDirection baseLineDirection, Point2D otherPoint, double tolerance)
    {
        if (baseLineDirection == Line2D.LineDirection.RightSlopy)
        {
            if (otherPoint.X < line.Start.X)
            {
                return PointRelationToLine.Behind;
            }

            if (otherPoint.X > line.End.X)
            {
                return PointRelationToLine.Ahead;
            }

            return PointRelationToLine.Coincident;
        }

        if (baseLineDirection == Line2D.LineDirection.LeftSlopy)
        {
            if (otherPoint.X > line.Start.X)
            {
                return PointRelationToLine.Behind;
            }

            if (otherPoint.X < line.End.X)
            {
                return PointRelationToLine.Ahead;
            }

            return PointRelationToLine.Coincident;
        }

        if (baseLineDirection == Line2D.LineDirection.DownVertical)
        {
            if (otherPoint.Y > line.Start.Y)
            {
                return PointRelationToLine.Behind;
            }

            if (otherPoint.Y < line.End.Y)
            {
                return PointRelationToLine.Ahead;
            }

            return PointRelationToLine.Coincident;
        }

        if (baseLineDirection == Line2D.LineDirection.UpVertical)
        {
            if (otherPoint.Y < line.Start.Y)
            {
                return PointRelationToLine.Behind;
            }

            if (otherPoint.Y > line.End.Y)
            {
                return PointRelationToLine.Ahead;
            }

            return PointRelationToLine.Coincident;
        }

        if(baseLineDirection == Line2D.LineDirection.LeftHorizontal)
        {
            if (otherPoint.X > line.Start.X)
            {
                return PointRelationToLine.Behind;
            }

            if (otherPoint.X < line.End.X)
            {
                return PointRelationToLine.Ahead;
            }

            return PointRelationToLine.Coincident;
        }

        if(baseLineDirection == Line2D.LineDirection.RightHorizontal)
        {
            if (otherPoint.X < line.Start.X)
            {
                return PointRelationToLine.Behind;
            }

            if (otherPoint.X > line.End.X)
            {
                return PointRelationToLine.Ahead;
            }

            return PointRelationToLine.Coincident;
        }

        // Reached for any direction value not handled above.
        throw new Exception("Missing condition");
    }

    /// <summary>
    /// Maps the relations of lineB's start and end to the overlap's from and to points and records
    /// the line each came from. When lineB lies inside lineA, lineB's own ends are used. When lineB
    /// covers lineA, lineA's ends are used. When lineB crosses one end of lineA, one end comes from
    /// each line. Both ends on the same side mean there is no overlap.
    /// </summary>
    private (Point2D from, Point2D to, OverlapLineType overlapLineTypeForStart, OverlapLineType  overlapLineTypeForEnd) DiscoverEndPoints(Line2D lineA, Line2D lineB, PointRelationToLine startRelationToLine, PointRelationToLine endRelationToLine, double tolerance)
    {
        Point2D fromPoint;
        Point2D toPoint;

        OverlapLineType fromOverlapLineType;
        OverlapLineType toOverlapLineType;

        if (startRelationToLine == PointRelationToLine.Coincident && endRelationToLine == PointRelationToLine.Coincident)
        {
            fromPoint = lineB.Start;
            toPoint = lineB.End;
            fromOverlapLineType = OverlapLineType.LineB;
            toOverlapLineType = OverlapLineType.LineB;
        }
        else if (startRelationToLine == PointRelationToLine.Coincident && endRelationToLine == PointRelationToLine.Ahead)
        {
            fromPoint = lineB.Start;
            toPoint = lineA.End;

            // A partial overlap whose two end points coincide within tolerance is only a touch at
            // a point, so it is reported as no overlap.
            if(fromPoint.IsDuplicate(toPoint, tolerance))
            {
                return (Point2D.Invalid, Point2D.Invalid, OverlapLineType.None, OverlapLineType.None);
            }

            fromOverlapLineType = OverlapLineType.LineB;
            toOverlapLineType = OverlapLineType.LineA;
        }
        else if (startRelationToLine == PointRelationToLine.Coincident && endRelationToLine == PointRelationToLine.Behind)
        {
            // lineB runs backward from inside lineA past lineA's start, so the overlap runs from
            // lineA's start to lineB's start.
            fromPoint = lineA.Start;
            toPoint = lineB.Start;

            if(fromPoint.IsDuplicate(toPoint, tolerance))
            {
                return (Point2D.Invalid, Point2D.Invalid, OverlapLineType.None, OverlapLineType.None);
            }

            fromOverlapLineType = OverlapLineType.LineA;
            toOverlapLineType = OverlapLineType.LineB;
        }
        else if (startRelationToLine == PointRelationToLine.Behind && endRelationToLine == PointRelationToLine.Ahead)
        {
            fromPoint = lineA.Start;
            toPoint = lineA.End;
            fromOverlapLineType = OverlapLineType.LineA;
            toOverlapLineType = OverlapLineType.LineA;
        }
        else if (startRelationToLine == PointRelationToLine.Behind && endRelationToLine == PointRelationToLine.Coincident)
        {
            fromPoint = lineA.Start;
            toPoint = lineB.End;

            if(fromPoint.IsDuplicate(toPoint, tolerance))
            {
                return (Point2D.Invalid, Point2D.Invalid, OverlapLineType.None, OverlapLineType.None);
            }

            fromOverlapLineType = OverlapLineType.LineA;
            toOverlapLineType = OverlapLineType.LineB;
        }
        else if((startRelationToLine == PointRelationToLine.Behind && endRelationToLine == PointRelationToLine.Behind)
            || (startRelationToLine == PointRelationToLine.Ahead && endRelationToLine == PointRelationToLine.Ahead))
        {
            fromPoint = Point2D.Invalid;
            toPoint = Point2D.Invalid;
            fromOverlapLineType = OverlapLineType.None;
            toOverlapLineType = OverlapLineType.None;
        }
        else if (startRelationToLine == PointRelationToLine.Ahead && endRelationToLine == PointRelationToLine.Behind)
        {
            // lineB starts past lineA's end and finishes before lineA's start, so it covers all of
            // lineA.
            fromPoint = lineA.Start;
            toPoint = lineA.End;
            fromOverlapLineType = OverlapLineType.LineA;
            toOverlapLineType = OverlapLineType.LineA;
        }
        else if (startRelationToLine == PointRelationToLine.Ahead && endRelationToLine == PointRelationToLine.Coincident)
        {
            // lineB starts past lineA's end and ends inside it, so the overlap runs from lineB's
            // end to lineA's end.
            fromPoint = lineB.End;
            toPoint = lineA.End;

            if(fromPoint.IsDuplicate(toPoint, tolerance))
            {
                return (Point2D.Invalid, Point2D.Invalid, OverlapLineType.None, OverlapLineType.None);
            }

            fromOverlapLineType = OverlapLineType.LineB;
            toOverlapLineType = OverlapLineType.LineA;
        }
        else
        {
            // Every pair of the three relations is handled above, so this is reached only for
            // other enum values.
            throw new Exception("Missing case for DiscoverEndPoints");
        }

        return (fromPoint, toPoint, fromOverlapLineType, toOverlapLineType);
    }
}
