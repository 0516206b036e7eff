/*
 * Samples a circular arc into a polyline. ToPolyline2D splits the sweep from StartAngle to
 * EndAngle into equal steps, with angles in radians as Math.Cos and Math.Sin take them, and
 * returns pointsCount + 1 points, both ends included.
 */
using System;
using System.Collections.Generic;

namespace DorvoTor.Geometry.Primitives
{
    public struct Arc2D : IArcCurve2DElement
    {
        public Point2D Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }

        public Arc2D(Point2D center, double radius, double startAngle, double endAngle)
        {
            Center = center;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public readonly Polyline2D ToPolyline2D(int pointsCount)
        {
            if (pointsCount < 1)
            {
                throw new ArgumentException("pointsCount must be greater than 0");
            }

            List<Point2D> points = new List<Point2D>();
            // A negative step, when EndAngle is below StartAngle, walks the arc the other way.
            // Example: 0 to π with pointsCount 2 gives step π/2 and points at 0, π/2 and π.
            double step = (EndAngle - StartAngle) / pointsCount;

            for (int i = 0; i <= pointsCount; i++)
            {
                var angle = StartAngle + i * step;
                Point2D p = new Point2D(Center.X + Radius * Math.Cos(angle), Center.Y + Radius * Math.Sin(angle));
                points.Add(p);
            }

            return new Polyline2D(points);
        }
    }
}
