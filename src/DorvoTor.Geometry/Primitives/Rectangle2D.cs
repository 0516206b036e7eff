/*
 * Axis-aligned 2D rectangle kept as two corner points, giving size, center and outline. Union
 * grows it to enclose another rectangle. A rectangle whose corners fail IsValid, such as Invalid
 * with NaN coordinates, stands for no bounds yet, and Union adopts the other one in that case, so
 * bounds can be gathered starting from empty.
 */
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.Geometry.Primitives
{
    public struct Rectangle2D : ITransformable<Rectangle2D>
    {
        public Point2D LeftLow { get; set; }

        public Point2D RightTop { get; set; }

        public Rectangle2D(Point2D leftLow, Point2D rightTop)
        {
            LeftLow = leftLow;
            RightTop = rightTop;
        }

        public Rectangle2D(double left, double low, double right, double top)
        {
            LeftLow = new Point2D(left, low);
            RightTop = new Point2D(right, top);
        }

        /// <summary>
        /// Math.Abs keeps Width and Height positive even when the corners are given in the opposite
        /// order.
        /// </summary>
        public readonly double Width
        {
            get
            {
                return Math.Abs(RightTop.X - LeftLow.X);
            }
        }

        public readonly double Height
        {
            get
            {
                return Math.Abs(RightTop.Y - LeftLow.Y);
            }
        }

        public static Rectangle2D Invalid { get { return new Rectangle2D(double.NaN, double.NaN, double.NaN, double.NaN); } }

        public readonly Point2D GetCenter()
        {
            return new Line2D(LeftLow, RightTop).GetMiddle();
        }

        public readonly Plane3D GetPlane()
        {
            return new Plane3D(new Point3D(LeftLow.X, LeftLow.Y, 0), Vector3D.XAxis, Vector3D.YAxis);
        }

        public Polyline2D ToPolyline2D()
        {
            // Five points: the four corners starting at LeftLow and running counterclockwise when
            // LeftLow is the lower left, then LeftLow again to close the outline.
            return new Polyline2D(new Point2D[] { LeftLow, new Point2D(RightTop.X, LeftLow.Y), RightTop, new Point2D(LeftLow.X, RightTop.Y), LeftLow });
        }

        public readonly bool IsValid()
        {
            return LeftLow.IsValid && RightTop.IsValid;    
        }

        public Rectangle2D Transform(Matrix3D matrix)
        {
            // Only the two corners are transformed, and they are kept as they come out rather than
            // re-sorted into minimum and maximum.
            return new Rectangle2D(LeftLow.Transform(matrix), RightTop.Transform(matrix));
        }

        /// <summary>
        /// Changes this rectangle in place and also returns it; when called on a copy, such as one
        /// read from a property, only that copy changes.
        /// </summary>
        public Rectangle2D Union(Rectangle2D other)
        {
            if (!this.IsValid()) // if this is default (unset) value
            {
                this = other;
                return other;
            }

            if (!other.IsValid()) // if other is  default (unset) value
            {
                return this;
            }

            // Takes the smaller left and low and the larger right and top: (0,0)-(2,1) with
            // (1,-1)-(3,0.5) gives (0,-1)-(3,1).
            var left = LeftLow.X < other.LeftLow.X ? LeftLow.X : other.LeftLow.X;
            var right = RightTop.X > other.RightTop.X ? RightTop.X : other.RightTop.X;  
            var top = RightTop.Y > other.RightTop.Y ? RightTop.Y : other.RightTop.Y;
            var low = LeftLow.Y < other.LeftLow.Y ? LeftLow.Y : other.LeftLow.Y;    

            LeftLow = new Point2D(left,low);
            RightTop = new Point2D(right,top);

            return this;
        }
    }
}
