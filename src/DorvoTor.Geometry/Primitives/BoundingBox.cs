using System;
using System.Collections.Generic;
using DorvoTor.Geometry.Interfaces;
using System.Linq;
using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.Geometry.Primitives
{
    /// <summary>
    /// Represents a 3D axis-aligned bounding box defined by minimum and maximum points.
    /// </summary>
    public struct BoundingBox : ITransformable<BoundingBox>
    {
        public Point3D Min { get; set; }
        public Point3D Max { get; set; }

        /// <summary>
        /// Invalid is the seed for Union over a sequence, so an empty sequence returns Invalid.
        /// </summary>
        public static BoundingBox Invalid { get; } = new BoundingBox(Point3D.Invalid, Point3D.Invalid);

        public readonly bool IsValid => Min.IsValid && Max.IsValid;
        public readonly double YSize => Math.Abs(Max.Y - Min.Y);
        public readonly double XSize => Math.Abs(Max.X - Min.X);
        public readonly double ZSize => Math.Abs(Max.Z - Min.Z);
        public readonly Point3D Center => new Point3D((Min.X + Max.X) / 2.0, (Min.Y + Max.Y) / 2.0, (Min.Z + Max.Z) / 2.0);

        public BoundingBox(Point3D min, Point3D max)
        {
            if (min.X > max.X || min.Y > max.Y || min.Z > max.Z)
            {
                throw new ArgumentException("Min point must be less than max point.");
            }

            Min = min;
            Max = max;
        }

        /// <summary>
        /// Creates a new <see cref="BoundingBox"/> that encompasses all given points.
        /// </summary>
        public static BoundingBox FromPoints(IEnumerable<Point3D> points)
        {
            if (points == null || !points.Any())
            {
                throw new ArgumentException("Points collection cannot be null or empty.");
            }

            // The seeds are the extreme doubles, so the first point replaces both min and max on
            // every axis.
            Point3D min = new Point3D(double.MaxValue, double.MaxValue, double.MaxValue);
            Point3D max = new Point3D(double.MinValue, double.MinValue, double.MinValue);

            foreach (var point in points)
            {
                min.X = Math.Min(min.X, point.X);
                min.Y = Math.Min(min.Y, point.Y);
                min.Z = Math.Min(min.Z, point.Z);

                max.X = Math.Max(max.X, point.X);
                max.Y = Math.Max(max.Y, point.Y);
                max.Z = Math.Max(max.Z, point.Z);
            }

            return new BoundingBox(min, max);
        }

        /// <summary>
        /// Converts this <see cref="BoundingBox"/> to a <see cref="Box"/>.
        /// </summary>
        public readonly Box ToBox()
        {
            Plane3D plane = Plane3D.WorldXY;
            plane.Origin = Min;
            // These locals hide the properties of the same name. They are signed differences, and
            // the constructor's ordering check keeps them non-negative.
            double XSize = Max.X - Min.X;
            double YSize = Max.Y - Min.Y;
            double ZSize = Max.Z - Min.Z;
            return new Box(plane, XSize, YSize, ZSize);
        }

        /// <summary>
        /// Returns a new <see cref="BoundingBox"/> that encompasses all the specified bounding boxes.
        /// </summary>
        public static BoundingBox Union(IEnumerable<BoundingBox> bboxes)
        {
            // Invalid is the starting value, so the first valid box is taken as it is and each
            // later box widens it.
            return bboxes.Aggregate(Invalid, (acc, box) => acc.Union(box));
        }

        /// <summary>
        /// Returns a new <see cref="BoundingBox"/> that encompasses both this and the specified bounding box.
        /// </summary>
        public readonly BoundingBox Union(BoundingBox other)
        {
            // When exactly one side is valid, that side is returned unchanged. This keeps the
            // extents of an invalid box out of the result.
            if (!this.IsValid && other.IsValid)
            {
                return other;
            }

            if (this.IsValid && !other.IsValid)
            {
                return this;
            }

            return new BoundingBox(
                new Point3D(Math.Min(Min.X, other.Min.X), Math.Min(Min.Y, other.Min.Y), Math.Min(Min.Z, other.Min.Z)),
                new Point3D(Math.Max(Max.X, other.Max.X), Math.Max(Max.Y, other.Max.Y), Math.Max(Max.Z, other.Max.Z))
            );
        }

        /// <summary>
        /// Returns a transformed version of the bounding box by applying a transformation matrix.
        /// </summary>
        public readonly BoundingBox Transform(Matrix3D matrix)
        {
            // The result is the axis-aligned box around the eight transformed corners. A rotation
            // therefore enlarges it: a 1 by 1 square turned 45 degrees becomes about 1.414 wide.
            var box = ToBox();
            box = box.Transform(matrix);
            return box.GetBoundingBox();
        }
    }

}
