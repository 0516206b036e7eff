/*
 * Represents one span of a polyline curve as the line y = Tangent·x + FreeCoefficient, so the area
 * under it can be integrated and set against another span. Next and Reverse step to the following
 * span or to the mirrored span of the same curve.
 */
using DorvoTor.Common;
using DorvoTor.RhinoX.Extensions;
using Rhino.Geometry;
using System;
using System.Linq;

namespace DorvoTor.RhinoX.Salami
{
    public class DirectedSegment : ISegment
    {
        readonly PolylineCurve containingPolyline;
        readonly int segmentIndex;
        readonly double startXCoord;
        readonly double endXCoord;
        public Point3d StartPoint { get; internal set; }
        public Point3d EndPoint { get; internal set; }

        public double Tangent { get; internal set; }

        readonly double FreeCoefficient;
        private readonly double tolerance = 0.000001;

        public DirectedSegment(in PolylineCurve polyline, int segmentIndex)
        {
            containingPolyline = polyline;
            this.segmentIndex = segmentIndex;

            this.StartPoint = polyline.Point(segmentIndex);
            this.EndPoint = polyline.Point(segmentIndex + 1);

            startXCoord = StartPoint.X;
            endXCoord = EndPoint.X;

            // Infinite for a vertical span and NaN when both points coincide; FreeCoefficient is
            // the y-intercept, so (0,1) to (2,3) gives Tangent 1 and FreeCoefficient 1.
            Tangent = (EndPoint.Y - StartPoint.Y) / (EndPoint.X - StartPoint.X);
            FreeCoefficient = (EndPoint.Y - (Tangent * EndPoint.X));
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var other = (DirectedSegment)obj;
            // End points are matched start to start and end to end, so a segment and its reverse
            // are not equal.
            if(this.StartPoint.DistanceTo(other.StartPoint) < tolerance)
            {
                return this.EndPoint.DistanceTo(other.EndPoint) < tolerance;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Equals compares the end points within a tolerance, which no hash of their coordinates can follow
            return 0;
        }

        public double GetStartX()
        {
            return startXCoord;
        }
        public double GetEndX()
        {
            return endXCoord;
        }

        public bool IsVertical()
        {
            // An infinite tangent is vertical; a finite steep one counts only if the X ends lie
            // within PRECISE_TOLERANCE, and a flat or NaN tangent is not vertical.
            if (!double.IsInfinity(Tangent))
            {
                if (Math.Abs(Tangent) > 0.00000001)
                {
                    return Math.Abs(StartPoint.X - EndPoint.X) < Constants.PRECISE_TOLERANCE;
                }
                else return false;
            }
            else return true;
        }

        public double AreaUnder()
        {
            // Trapezoid area between the span and y = 0, taken as absolute, so the direction of
            // the span does not change the result.
            return Math.Abs((StartPoint.X - EndPoint.X) * (StartPoint.Y + EndPoint.Y) / 2);
        }

        public bool IsWithinDomain(double parameter)//!!!!!!!!!! we're supposing that the segments go from left to right
        {
            return ((startXCoord <= parameter) && (parameter <= endXCoord));
        }

        public Quadratic Integrate()
        {
            // Antiderivative Tangent/2·x² + FreeCoefficient·x: for (0,1) to (2,3) it is 0.5x² + x,
            // whose values at 2 and 0 differ by 4, matching AreaUnder.
            return new Quadratic(0, FreeCoefficient, Tangent / 2);
        }

        public DirectedSegment Next()
        {
            // Returns null after the last span.
            if (segmentIndex == containingPolyline.SpanCount - 1)
            {
                return null;
            }
            else return new DirectedSegment(containingPolyline, segmentIndex + 1);

        }

        public DirectedSegment Reverse()
        {
            var reversedPolyline = containingPolyline.ReversePolyline();
            // Uses the mirrored index in the reversed polyline: with three spans, index 0 becomes
            // 2.
            return new DirectedSegment(reversedPolyline, containingPolyline.SpanCount - 1 - segmentIndex);
        }
    }
}
