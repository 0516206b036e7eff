using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Filleters;

/// <summary>
/// Replaces polyline corners with fillet arcs. Corners listed in the ignore set stay as sharp
/// points.
/// </summary>
internal class Filleter2DComputer
{
    private readonly Polyline2D _polyline2D;
    private readonly double _leftOrSingleRadius;
    private readonly double _rightRadius;
    private readonly IEnumerable<int> _angleIndexesToIgnore;

    public Filleter2DComputer(Polyline2D polyline2D, double leftOrSingleRadius, double rightRadius, IEnumerable<int> angleIndexesToIgnore)
    {
        _polyline2D = polyline2D;
        _leftOrSingleRadius = leftOrSingleRadius;
        _rightRadius = rightRadius;
        _angleIndexesToIgnore = angleIndexesToIgnore;
    }

    public ArcCurve2D RunDoubleRadii() => Run(CreateTurnWiseArc);

    public ArcCurve2D RunSingleRadius() => Run(CreateSingleRadiusArc);

    private ArcCurve2D Run(Func<int, int, int, Arc2D> CreateArcFunc)
    {
        var result = new ArcCurve2D();

        var points = _polyline2D.Points;
        Point2D end;

        // Open polylines, or closed ones whose corner 0 is ignored, run from Start to End
        // unchanged.
        if (!_polyline2D.IsClosed || _angleIndexesToIgnore.Contains(0))
        {
            result.Elements.Add(_polyline2D.Start);
            end = _polyline2D.End;
        }
        else
        {
            // A closed polyline repeats its first point at the end, so points[Count - 2] is the
            // neighbour before corner 0. Starting and ending at the middle of that closing segment
            // lets corner 0 get an arc too.
            var mid = new Line2D(points[0], points[points.Count - 2]).GetMiddle();
            result.Elements.Add(mid);
            end = mid;
            var arc = CreateArcFunc(points.Count - 2, 0, 1);
            result.Elements.Add(arc);
        }

        // Only interior corners are filleted; the first and last points have a single neighbour.
        for (var i = 1; i < _polyline2D.Points.Count - 1; i++)
        {
            if (_angleIndexesToIgnore.Contains(i))
            {
                result.Elements.Add(points[i]);
                continue;
            }
            var arc = CreateArcFunc(i - 1, i, i + 1);
            result.Elements.Add(arc);
        }

        result.Elements.Add(end);
        return result;
    }

    private Arc2D CreateTurnWiseArc(int iPrev, int iCurr, int iNext)
    {
        var points = _polyline2D.Points;
        var prev = points[iPrev];
        var curr = points[iCurr];
        var next = points[iNext];

        var radius = GetTurnRadius(prev, curr, next);
        return CalculateFilletArc2D(radius, prev, curr, next);
    }

    private Arc2D CreateSingleRadiusArc(int iPrev, int iCurr, int iNext)
    {
        var points = _polyline2D.Points;
        var prev = points[iPrev];
        var curr = points[iCurr];
        var next = points[iNext];

        var radius = _leftOrSingleRadius;
        return CalculateFilletArc2D(radius, prev, curr, next);
    }

    private static Line2D.TurnSide GetTurnSide(Point2D behind, Point2D current, Point2D next)
    {
		var prevLine = new Line2D(behind, current);
		var nextLine = new Line2D(current, next);
		return prevLine.TurnsTo(nextLine);
	}

    private double GetTurnRadius(Point2D behind, Point2D current, Point2D next)
    {
        var side = GetTurnSide(behind, current, next);
		// A straight or reversing corner gets radius 0.
		if (side == Line2D.TurnSide.StraightOrBackwards)
		{
			return 0;
		}
        return side == Line2D.TurnSide.Left ? _leftOrSingleRadius : _rightRadius;
	}

	private static Arc2D CalculateFilletArc2D(double radius, Point2D prev, Point2D curr, Point2D next)
    {
		// Calculate vectors from the middle point (curr) to the neighbouring points (prev, next)
		var prevVector = prev - curr;
		var nextVector = next - curr;
		// Normalize vectors
		var prevVectorNorm = prevVector.Normalize();
		var nextVectorNorm = nextVector.Normalize();
		// Find the angle between the vectors
		// This is the exact angle between the two vectors, however it is positive in all directions.
		// We can get the angle relative to the first vector itself, however it might go below 0 or
		// over 2*Pi, in which case we should take the complement of the angle.
		var turnAngle = prevVectorNorm.AngleTo(nextVectorNorm);
		var theta = -turnAngle / 2; //We need half of the single angle for this calculation
		// This determines half of the maximum radius we could cut off.
		// Also chosing the minimum of the two lengths
		var distanceToNextPoint = Math.Abs(next.DistanceTo(curr) / 2 * Math.Tan(-theta));
		var distanceToPrevPoint = Math.Abs(prev.DistanceTo(curr) / 2 * Math.Tan(-theta));
		var maxDistanceToPoint = Math.Min(distanceToNextPoint, distanceToPrevPoint);
		var actualRadius = radius;
		if (actualRadius > maxDistanceToPoint)
		{
			actualRadius = maxDistanceToPoint;
		}
		// Find the middle point of the filleter
		var radiusAdjusted = actualRadius / Math.Sin(theta);
		var middleVector = nextVectorNorm.Rotate(theta) * radiusAdjusted;
		if (turnAngle > 0) middleVector = -middleVector;
		var middlePoint = curr + middleVector;
		// For a nonzero turn, middleVector ends up negated for either sign; only middlePoint
		// depends on the sign.
		if (turnAngle < 0) middleVector = -middleVector;
		// Find the start and end angles of the arc
		var vStart = Vector2D.XAxis.AngleTo(middleVector);
		var perpTheta = Math.PI / 2 - theta;
		var fillerStartAngle = vStart - perpTheta;
		var fillerEndAngle = vStart + perpTheta;
		// For a positive turn, the end angle drops by a full turn, so it is below the start angle.
		if (turnAngle > 0)
			fillerEndAngle -= Math.PI * 2;
		// Return the arc
		return new Arc2D(middlePoint, actualRadius, fillerStartAngle, fillerEndAngle);
	}

    public static double RadiansToDegrees(double radians)
    {
        return radians * (180.0 / Math.PI);
    }
}
