/*
 * Takes one quad out of a point grid. The constructor copies the points at (x, y), (x, y + 1), (x
 * + 1, y) and (x + 1, y + 1), builds a plane from the first point and its two edges, and marks the
 * cell valid only when all four points are valid. Width, height, diagonal and outline are all read
 * from these corners.
 */
using DorvoTor.Collections;

namespace DorvoTor.Geometry.Primitives
{
    public struct Cell
    {
        public Plane3D Plane { readonly get; set; }
        public Point3D[,] Points { readonly get; set; }
        public int X { readonly get; set; }
        public int Y { readonly get; set; }

        public bool IsValid { readonly get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Cell"/> struct from a grid and specified cell indices.
        /// </summary>
        /// <param name="grid">Source grid.</param>
        /// <param name="x">Cell column index. Must be lesser than grid.CountX - 1</param>
        /// <param name="y">Cell row index. Must be lesser than grid.CountY - 1</param>
        public Cell(Grid grid, int x, int y)
        {
            X = x;
            Y = y;
            IsValid = false;
            int gridRowsCount = grid.Points.GetRowsCount();
            int gridColumnsCount = grid.Points.GetColumnsCount();
            // The bound is at least 1, so in a grid with a single row x = 0 still passes here
            // (Max(0, 1) = 1) and reaches the one-dimensional error below.
            if (x >= Math.Max(gridRowsCount - 1, 1) || y >= Math.Max(gridColumnsCount - 1, 1))
            {
                throw new System.ArgumentOutOfRangeException("This cell does not exist");
            }
            if (gridRowsCount < 2 || gridColumnsCount < 2)
            {
                throw new System.ArgumentException("Grid is one dimentional - has no cells");
            }
            Points = new Point3D[2, 2]
            {
                { grid.Points[x , y] , grid.Points[x , y + 1] },
                { grid.Points[x + 1 , y] , grid.Points[x + 1 , y + 1] }
            };

            // The plane's origin is Points[0, 0], with axes along the first-index edge and the
            // second-index edge; it is built even when some corners are invalid.
            Plane = new Plane3D(Points[0, 0], Points[1, 0] - Points[0, 0], Points[0, 1] - Points[0, 0]);
            IsValid = CheckIsValid();
        }

        private readonly bool CheckIsValid()
        {
            return Points[0, 0].IsValid && Points[1, 0].IsValid && Points[0, 1].IsValid && Points[1, 1].IsValid;
        }

        public readonly double GetWidth()
        {
            return Points[0, 0].DistanceTo(Points[1, 0]);
        }

        public readonly double GetHeight()
        {
            return Points[0, 0].DistanceTo(Points[0, 1]);
        }

        public readonly double GetDiagonalLength()
        {
            return Points[0, 0].DistanceTo(Points[1, 1]);
        }

        public readonly Polyline3D ToPolyline()
        {
            // A closed loop of five points, with the first corner repeated at the end.
            return new Polyline3D(new Point3D[] { Points[0, 0], Points[0, 1], Points[1, 1], Points[1, 0], Points[0, 0] });
        }

    }
}
