/*
 * Stores a list of 2D points and answers questions about it. IsClosed compares the first and last
 * points within a small per-axis tolerance on each access, IsValid runs a chain of checks, and
 * Transform returns a new polyline instead of changing this one.
 */
using Clipper2Lib;
using DorvoTor.Common.Interfaces;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorvoTor.RhinoX.Primitives
{
    public class Polyline2d : IDeepCopyable<Polyline2d>
    {
        public List<Point2d> Points { get; set; }
        public bool IsClosed { get { return GetIsClosed(); } }


        double _toleranceForClosureTest { get; } = 0.00001;

        public bool IsValid
        {
            get
            {
                // Order matters: the count check comes first so Points[0] exists, and
                // HasInvalidPoints starts at index 1 because index 0 is checked just below.
                if (Points.Count < 2)
                {
                    return false;
                }
                if (Points[0].IsValid == false)
                {
                    return false;
                }
                if (HasInvalidPoints()) //any point is != (NaN, NaN, NaN)
                {
                    return false;
                }
                if (HasDuplicates())
                {
                    return false;
                }

                // A closed ring needs three distinct corners plus the repeated start, so
                // [(0,0),(1,0),(0,0)], with only three points, is rejected.
                if (Points.Count < 4 && IsClosed)
                {
                    ///Note: if this check won't be included, it's possible the logic that sets <isClosed> property doesn't work
                    return false;
                }
                return true;
            }
        }

        public Polyline2d(IEnumerable<Point2d> points)
        {
            this.Points = points.ToList();
        }

        public BoundingBox GetBoundingBox()
        {
            // Throws InvalidOperationException on an empty list, since Min and Max need at least
            // one point.
            var startX = this.Points.Min(o => o.X);
            var endX = this.Points.Max(o => o.X);
            var startY = this.Points.Min(o => o.Y);
            var endY = this.Points.Max(o => o.Y);

            return new BoundingBox(startX, startY, -0.5, endX, endY, 0.5);
        }

        public bool HasInvalidPoints()
        {
            for (int i = 1; i < Points.Count; i++)
            {
                if (!Points[i].IsValid)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasDuplicates()
        {
            // Only neighbouring points are compared, and exactly, so a repeated point elsewhere or
            // the closing point of a ring does not count.
            for (int i = 1; i < Points.Count; i++)
            {
                if (Points[i] == Points[i - 1])
                {
                    return true;
                }
            }
            return false;
        }



        private bool GetIsClosed()
        {

            if (this == null || this.Points.Count < 2)
            {
                return false;
            }

            return IsDuplicate(this.Points[0], this.Points[this.Points.Count - 1], this._toleranceForClosureTest);

        }

        public static bool IsDuplicate(Point2d p1, Point2d p2, double tolerance)
        {
            // An inclusive box test per axis, not a distance: with tolerance 0.00001, (0,0) and
            // (0.00001,0.00001) count as duplicates.
            return p1.X <= p2.X + tolerance && p1.X >= p2.X - tolerance && p1.Y <= p2.Y + tolerance && p1.Y >= p2.Y - tolerance;
        }

        public Polyline2d DeepCopy()
        {
            return new Polyline2d(new List<Point2d>(this.Points));
        }

        public Polyline2d Transform(Transform xform)
        {
            var newPoints = new List<Point2d>();
            foreach (var point in this.Points)
            { 
                // Point2d is a struct, so transforming the local leaves this polyline's points
                // unchanged.
                var transformed = point;
                transformed.Transform(xform);
                newPoints.Add(transformed);
            }
            return new Polyline2d(newPoints);
        }
    }
}
