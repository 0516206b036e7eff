/*
 * Value type for a 2D segment between Start and End, with segment and infinite-line queries:
 * closest points and parameters, perpendicular distance, slope, angle and direction classes,
 * parallel and collinear tests, turn side, and general, parametric and slope-intercept forms.
 * Clamped queries treat the segment, while methods named InfiniteLine treat its unbounded
 * extension. A default-constructed line has both ends invalid and reports IsValid false.
 */
using DorvoTor.Common;
using DorvoTor.Geometry.Enums;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.Geometry.Primitives
{
    public struct Line2D : ITransformable<Line2D>
    {
        public Point2D Start { get; set; }
        public Point2D End { get; set; }
        public Line2D(Point2D from, Point2D to)
        {
            Start = from;
            End = to;
        }
        public Line2D(double xStart, double yStart, double xEnd, double yEnd)
        {
            Start = new Point2D(xStart, yStart);
            End = new Point2D(xEnd, yEnd);
        }
        public Line2D(Point2D from, Vector2D span)
        {
            Start = from;
            End = from + span;
        }
        public Line2D(Point2D from, Vector2D direction, double length)
        {
            Start = from;
            End = from + direction.Normalize() * length;
        }
        public Line2D()
        {
            Start = Point2D.Invalid;
            End = Point2D.Invalid;
        }
        public static Line2D Invalid => new Line2D();
        /// <summary>
        /// Valid ends are not enough: ends within 1e-6 of each other also make the line invalid,
        /// since it then has no direction.
        /// </summary>
        public readonly bool IsValid
        {
            get
            {
                if (Start.IsValid && End.IsValid)
                {
                    return !Start.IsDuplicate(End, 1e-6);
                }
                return false;
            }
        }
        public readonly Vector2D ToVector()
        {
            return End - Start;
        }
        public readonly Line2D Reverse()
        {
            return new Line2D(End, Start);
        }
        public readonly double GetLength()
        {
            var dX = End.X - Start.X;
            var dY = End.Y - Start.Y;
            return Math.Sqrt(dX * dX + dY * dY);
        }
        /// <summary>
        /// t is not clamped: 0 gives Start, 1 gives End, 0.5 the middle, and values outside 0..1
        /// extrapolate along the line.
        /// </summary>
        public readonly Point2D PointAt(double t)
        {
            return new Point2D(Start.X + (End.X - Start.X) * t, Start.Y + (End.Y - Start.Y) * t);
        }
        /// <summary>
        /// Projects onto the unbounded line, so the result can lie beyond either end.
        /// </summary>
        public readonly Point2D ClosestPoint_InifiniteLine(Point2D point)
        {
            var dir = End - Start;
            dir.Normalize();
            var start = (point - Start);
            var dot = start.Dot(dir);
            return Start + dir * dot;
        }
        /// <summary>
        /// The clamped distance along the line is divided by the length to give a 0..1 parameter;
        /// for the line (0,0)-(4,0) and point (1,5) the projection is 1, giving (0.25, (1,0)).
        /// </summary>
        public readonly (double, Point2D) ClosestParameterAndPoint(Point2D point)
        {
            var dir = End - Start;
            dir.Normalize();
            var p = ClosestParamHelper(point, dir);
            var closest = Start + dir * p;
            return (p / GetLength(), closest);
        }
        /// <summary>
        /// Gets the same clamped parameter without a square root by dividing the dot product by the
        /// squared length; a zero-length segment returns 0.
        /// </summary>
        public readonly double ClosestParameter(Point2D point)
        {
            double LengthSquared(Vector2D v) => v.X * v.X + v.Y * v.Y;
            Vector2D segment = End - Start;
            Vector2D startToPoint = point - Start;
            double segmentLengthSquared = LengthSquared(segment);
            if (segmentLengthSquared == 0.0)
                return 0.0;
            return Math.Clamp(startToPoint.Dot(segment) / segmentLengthSquared, 0, 1.0);
        }
        public readonly Point2D ClosestPoint(Point2D point)
        {
            var dir = End - Start;
            dir.Normalize();
            var p = ClosestParamHelper(point, dir);
            return Start + dir * p;
        }
        /// <summary>
        /// Distance along the unit direction from Start to the projection, clamped to [0, length]
        /// so the result stays on the segment.
        /// </summary>
        private readonly double ClosestParamHelper(Point2D point, Vector2D normalizedDirection)
        {
            var start = point - Start;
            var p = start.Dot(normalizedDirection);
            p = Math.Clamp(p, 0, GetLength());
            return p;
        }
        public readonly double ClosestDistance(Point2D point)
        {
            var cp = ClosestPoint(point);
            return point.DistanceTo(cp);
        }
        public readonly Point2D GetMiddle()
        {
            return new Point2D((End.X + Start.X) / 2, (End.Y + Start.Y) / 2);
        }
        public Line2D Transform(Matrix3D matrix)
        {
            return new Line2D(Start.Transform(matrix), End.Transform(matrix));
        }

        /// <summary>
        /// Gets interseciton points of two lines that are not parallel
        /// </summary>
        public Point2D IntersectInfiniteLines(Line2D line)
        {
            var line2DGeneralEquation1 = this.AsGeneralForm();
            var line2DGeneralEquation2 = line.AsGeneralForm();
            // d is the determinant of the two equations A·x + B·y + C = 0; it is exactly zero for
            // parallel or degenerate lines, and no tolerance is applied.
            var d = line2DGeneralEquation1.A * line2DGeneralEquation2.B - line2DGeneralEquation2.A * line2DGeneralEquation1.B;
            if (d == 0.0)
                return Point2D.Invalid;
            // Cramer's rule: for (0,0)-(1,1) and (0,1)-(1,0) the coefficients are (1, -1, 0) and
            // (-1, -1, 1), d = -2, and x = y = -1 / -2 = 0.5.
            var x = (line2DGeneralEquation1.B * line2DGeneralEquation2.C - line2DGeneralEquation2.B * line2DGeneralEquation1.C) / d;
            var y = (line2DGeneralEquation1.C * line2DGeneralEquation2.A - line2DGeneralEquation2.C * line2DGeneralEquation1.A) / d;
            return new Point2D(x, y);
        }

        /// <summary>
        /// A near-zero dx returns an infinity whose sign follows dy, with dy of zero or below
        /// giving negative infinity; a near-zero dy returns 0 when the line runs toward +x and
        /// negative zero otherwise, so the sign keeps the direction.
        /// </summary>
        public readonly double GetSlope(double tolerance = 1e-6)
        {
            var dy = End.Y - Start.Y;
            var dx = End.X - Start.X;
            if (Common.Maths.IsApproxEqual(dx, 0.0, tolerance))
            {
                if (dy > 0)
                    return Double.PositiveInfinity;
                else
                    return Double.NegativeInfinity;

            }
            else if (Common.Maths.IsApproxEqual(dy, 0.0, tolerance))
            {
                if (dx > 0)
                    return 0.0;
                else
                    return Double.NegativeZero;
            }
            else
            {
                return dy / dx;
            }
        }

        public readonly double GetAngle()
        {
            return (End - Start).GetAngleToXAxis();
        }

        public readonly double GetAngle_Degrees()
        {
            return GetAngle() * (180.0 / Math.PI);
        }

        /// <summary>
        /// Collinear means any parallelity other than NotParallel plus the other line's start lying
        /// on this line's infinite extension within the distance tolerance.
        /// </summary>
        public readonly bool IsCollinear(Line2D other, double angleTolerance, double distanceFromLineTolerance)
        {
            return IsCollinear(IsParallelTo(other, angleTolerance), other.Start, distanceFromLineTolerance);
        }

        public readonly bool IsCollinear(Prallelity prallelity, Point2D otherStartPoint, double distanceFromLineTolerance)
        {
            return prallelity != Prallelity.NotParallel && IsPointOnInfiniteLine(otherStartPoint, distanceFromLineTolerance);
        }

        public readonly Prallelity IsParallelTo(Line2D other, double angleTolerance)
        {
            return this.ToVector().IsParallelTo(other.ToVector(), angleTolerance);
        }

        public readonly bool IsPointOnInfiniteLine(Point2D point, double distanceTolerance)
        {
            return Common.Maths.IsApproxEqual(GetDistance(point), 0, distanceTolerance);
        }

        /// <summary>
        /// Signed perpendicular distance: the 2D cross product of the direction and Start-to-point
        /// divided by the length. For (0,0)-(2,0) and point (1,3) it is (0·1 - 2·3) / 2 = -3, so
        /// the sign tells the side.
        /// </summary>
        private readonly double GetDistance(Point2D point)
        {
            return ((End.Y - Start.Y) * (point.X - Start.X) - (End.X - Start.X) * (point.Y - Start.Y)) / GetLength();
        }

        public enum LineDirection { LeftSlopy, RightSlopy, UpVertical, DownVertical, LeftHorizontal, RightHorizontal };
        /// <summary>
        /// Checks run in order with the axis directions first, so a near-horizontal or
        /// near-vertical line never lands in a slopy class; Math.Abs lets either sign of π count as
        /// LeftHorizontal. Remaining angles strictly between -π/2 and π/2 are RightSlopy, all
        /// others LeftSlopy.
        /// </summary>
        public readonly LineDirection GetLineDirection(double angleTolerance)
        {
            var angle = GetAngle();
            if (Common.Maths.IsApproxEqual(angle, 0, angleTolerance))
            {
                return LineDirection.RightHorizontal;
            }
            else if (Common.Maths.IsApproxEqual(Math.Abs(angle), Math.PI, angleTolerance))
            {
                return LineDirection.LeftHorizontal;
            }
            else if (Common.Maths.IsApproxEqual(angle, Common.Maths.HALF_PI, angleTolerance))
            {
                return LineDirection.UpVertical;
            }
            else if (Common.Maths.IsApproxEqual(angle, -Common.Maths.HALF_PI, angleTolerance))
            {
                return LineDirection.DownVertical;
            }
            else if (angle < Common.Maths.HALF_PI && angle > -Common.Maths.HALF_PI)
            {
                return LineDirection.RightSlopy;
            }
            else
            {
                return LineDirection.LeftSlopy;
            }
        }


        private readonly Line2DGeneralEquation AsGeneralForm()
        {
            return new Line2DGeneralEquation(this);
        }

        public readonly (Point2D, Vector2D) AsParametricForm()
        {
            return (Start, End - Start);
        }

        /// <summary>
        /// b follows from y = m·x + b evaluated at Start.
        /// </summary>
        public readonly (double, double) AsSlopeInterceptForm(double tolerance)
        {
            var m = GetSlope(tolerance);
            var b = Start.Y - m * Start.X;
            return (m, b);
        }

        public enum TurnSide { None, StraightOrBackwards, Left, Right };

        /// <summary>
        /// Projects the normalized other direction onto this direction turned 90° clockwise in the
        /// XY plane; a negative dot is reported as Left, a positive one as Right, and only an exact
        /// zero, with no tolerance, as StraightOrBackwards.
        /// </summary>
        public readonly TurnSide TurnsTo(Line2D other)
        {
            Vector2D from = this.ToVector();
            from = from.Normalize();
            Vector2D normal = from.Rotate90XYPlaneClockwise();
            Vector2D to = other.ToVector();
            to = to.Normalize();
            var dot = normal.Dot(to);

            if (dot == 0)
                return TurnSide.StraightOrBackwards;

            if (dot < 0)
                return TurnSide.Left;
            else
                return TurnSide.Right;
        }

        public Line3D ToLine3D()
        {
            return new Line3D(Start.ToPoint3D(), End.ToPoint3D());
        }

        /// <summary>
        /// Sorts each coordinate pair so Min and Max hold whichever way the line points.
        /// </summary>
        public readonly BoundingRectangle GetBoundingRectangle()
        {
            double xMin, yMin, xMax, yMax;
            if (Start.X < End.X)
            {
                xMax = End.X;
                xMin = Start.X;
            }
            else
            {
                xMax = Start.X;
                xMin = End.X;
            }
            if (Start.Y < End.Y)
            {
                yMax = End.Y;
                yMin = Start.Y;
            }
            else
            {
                yMax = Start.Y;
                yMin = End.Y;
            }
            return new BoundingRectangle(new Point2D(xMin, yMin), new Point2D(xMax, yMax));
        }
    }
}
