using System;

namespace DorvoTor.Geometry.Primitives
{
    public struct BoundingRectangle
    {
        public Point2D Min { get; set; }
        public Point2D Max { get; set; }

        public readonly bool IsValid => Min.IsValid && Max.IsValid;

        /// <summary>
        /// Unlike BoundingBox, this constructor does not check that min is below max on each axis.
        /// </summary>
        public BoundingRectangle(Point2D min, Point2D max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Checks if current bounding geometry intersects with the specified bounding rectangle.
        /// </summary>
        public readonly bool Intersects(BoundingRectangle other)
        {
            // The comparisons are strict, so rectangles that only share an edge or a corner count
            // as intersecting. This assumes Min is less than or equal to Max on both axes.
            return !(other.Min.X > Max.X || other.Max.X < Min.X || other.Min.Y > Max.Y || other.Max.Y < Min.Y);
        }

        /// <summary>
        /// Returns a new <see cref="BoundingRectangle"/> that encompasses both this and the specified bounding box.
        /// </summary>
        public readonly BoundingRectangle Union(BoundingRectangle other)
        {
            double minX = Math.Min(Min.X, other.Min.X);
            double minY = Math.Min(Min.Y, other.Min.Y);
            double maxX = Math.Max(Max.X, other.Max.X);
            double maxY = Math.Max(Max.Y, other.Max.Y);
            return new BoundingRectangle(new Point2D(minX, minY), new Point2D(maxX, maxY));
        }

    }

}
