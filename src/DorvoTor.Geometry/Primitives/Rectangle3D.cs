/*
 * Rectangle placed in 3D by a plane: the plane origin is one corner, Width runs along the plane's
 * X axis and Height along its Y axis. Corners, center, outline and a point grid are all derived as
 * that origin plus multiples of the two axes. Transforming moves only the plane.
 */
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.Geometry.Primitives
{
    public struct Rectangle3D : ITransformable<Rectangle3D>
    {
        public Plane3D Plane { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public readonly double Area => Width * Height;

        public Rectangle3D(Plane3D plane, double width, double height)
        {
            this.Plane = plane;
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Moves the origin of a local plane by Height along Y; the axes stay as they are in Plane.
        /// </summary>
        public readonly Plane3D GetTopLeftCorner()
        {
            var plane = this.Plane;
            plane.Origin += (Plane.YAxis * this.Height);

            return plane;
        }

        public readonly Plane3D GetTopRightCorner()
        {
            var plane = this.Plane;
            plane.Origin += (Plane.YAxis * this.Height + Plane.XAxis * this.Width);

            return plane;
        }

        public readonly Plane3D GetBottomRightCorner()
        {
            var plane = this.Plane;
            plane.Origin += (Plane.XAxis * this.Width);

            return plane;
        }

        /// <summary>
        /// The order is origin, +X, +X+Y, +Y, so consecutive points share an edge and the loop
        /// turns from the X axis toward the Y axis.
        /// </summary>
        public readonly Point3D[] GetCorners()
        {
            return [this.Plane.Origin,
                    this.Plane.Origin + Plane.XAxis * this.Width,
                    this.Plane.Origin + Plane.XAxis * this.Width + Plane.YAxis * this.Height,
                    this.Plane.Origin + Plane.YAxis * this.Height];
        }

        public readonly Point3D GetCenter()
        {
            return this.Plane.Origin + (Plane.XAxis * this.Width / 2) + (Plane.YAxis * this.Height / 2);
        }

        public readonly Polyline3D ToPolyline3D()
        {
            var polyline = new Polyline3D(GetCorners());
            // Appends the first corner so the outline closes, giving five points.
            polyline.Points.Add(polyline.Points[0]);

            return polyline;
        }

        public readonly Rectangle3D Transform(Matrix3D matrix)
        {
            // Width and Height are carried over as they are; only the plane is passed through the
            // matrix.
            return new Rectangle3D(this.Plane.Transform(matrix), Width, Height);
        }

        public readonly Point3D[,] GetGrid(double cellWidth, double cellHeight)
        {
            // Counts only whole cells: Width 10 with cellWidth 3 gives 3 columns at 0, 3 and 6
            // along X, so the leftover strip gets no points.
            var numberOfCellsWidth = (int)Math.Floor(this.Width / cellWidth);
            var numberOfCellsHeight = (int)Math.Floor(this.Height / cellHeight);
            var grid = new Point3D[numberOfCellsWidth, numberOfCellsHeight];

            for (int i = 0; i < numberOfCellsWidth; i++)
            {
                for (int j = 0; j < numberOfCellsHeight; j++)
                {
                    // Each point is the lower corner of a cell, with i along the X axis and j
                    // along Y, so no point lands on the far edges.
                    grid[i, j] = (this.Plane.Origin + (this.Plane.XAxis * cellWidth * i) + (this.Plane.YAxis * cellHeight * j));
                }
            }

            return grid;
        }
    }
}
