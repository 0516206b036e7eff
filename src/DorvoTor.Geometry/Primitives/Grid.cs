/*
 * Represents a lattice of 3D points, Points[x, y], with a per-cell flag map CellsMap one smaller
 * in each dimension, where cell (x, y) spans points (x, y), (x+1, y), (x+1, y+1) and (x, y+1). A
 * grid is built either from existing points, in which case the maps come from point validity and
 * the plane and cell sizes are measured from the first active cell, or from a plane, cell sizes
 * and a cell map, in which case the points are generated. Cell objects are created on demand with
 * a reference back to this grid, and Densify resamples the lattice into a finer point array.
 */
using DorvoTor.Collections;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Extensions;
using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.Geometry.Primitives
{
    public class Grid : IDeepCopyable<Grid>
    {
        public Plane3D Plane { get; set; }
        public double CellWidth { get; set; }
        public double CellHeight { get; set; }
        public bool[,] CellsMap { get; set; }
        public bool[,]? PointsMap { get; set; }
        public Point3D[,] Points { get; set; }

        /// <summary>
        /// Only sizes the arrays for xCount by yCount points; Plane, cell sizes and PointsMap stay
        /// at their defaults. DeepCopy calls it with 1 by 1 and then replaces every member.
        /// </summary>
        public Grid(int xCount, int yCount)
        {
            CellsMap = new bool[xCount - 1, yCount - 1];
            Points = new Point3D[xCount, yCount];
        }

        /// <summary>
        /// Order matters: CellsMap has to exist before SetDimensionsAndPlane, which searches it for
        /// an active cell to measure.
        /// </summary>
        public Grid(Point3D[,] points)
        {
            Points = points;
            CellsMap = GetCellsMap();
            PointsMap = GetPointsMap();
            SetDimensionsAndPlane();
        }

        /// <summary>
        /// Entries whose CellsMap flag is false are left null in the returned array.
        /// </summary>
        public Cell[,] GetCells()
        {
            var rows = CellsMap.GetLength(0);
            var columns = CellsMap.GetLength(1);

            var result = new Cell[rows, columns];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    if (CellsMap[i, j])
                    {
                        var cell = new Cell(this, i, j);
                        result[i, j] = cell;
                    }
                }
            }
            return result;
        }

        public Grid(Plane3D plane, double cellWidth, double cellHeight, bool[,] cellsMap)
        {
            Plane = plane;
            CellWidth = cellWidth;
            CellHeight = cellHeight;
            CellsMap = cellsMap;
            // SetPoints runs while Points is still null, so each GetPointAt call takes the first
            // branch and returns the computed lattice position.
            Points = SetPoints();
            PointsMap = GetPointsMap();
        }

        /// <summary>
        /// Starts from an array of invalid points one larger than CellsMap in each dimension and
        /// writes the four corners of each active cell; corners shared by neighbouring cells are
        /// written more than once with the same value, and points touching no active cell stay
        /// invalid.
        /// </summary>
        private Point3D[,] SetPoints()
        {
            var points = Point3DMatrixExtensions.GetInvalidArray2D(CellsMap.GetRowsCount() + 1, CellsMap.GetColumnsCount() + 1);
            var rows = CellsMap.GetLength(0);
            var columns = CellsMap.GetLength(1);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    if (CellsMap[i, j])
                    {
                        points[i, j] = GetPointAt(i, j);
                        points[i + 1, j] = GetPointAt(i + 1, j);
                        points[i + 1, j + 1] = GetPointAt(i + 1, j + 1);
                        points[i, j + 1] = GetPointAt(i, j + 1);
                    }
                }
            }
            return points;
        }

        /// <summary>
        /// Lattice position is Origin + x·CellWidth·XAxis + y·CellHeight·YAxis; for example origin
        /// (0,0,0), axes (1,0,0) and (0,1,0), CellWidth 2 and CellHeight 3 give (4, 3, 0) at (2,
        /// 1). Once Points is set, an index whose stored point is invalid returns Point3D.Invalid
        /// instead.
        /// </summary>
        public Point3D GetPointAt(int x, int y)
        {
            if (Points == null || Points[x, y].IsValid)
            {
                return Plane.Origin + x * CellWidth * Plane.XAxis + y * CellHeight * Plane.YAxis;
            }
            else
            {
                return Point3D.Invalid;
            }
        }

        /// <summary>
        /// Same formula with no look at Points, so it also answers for indices whose stored point
        /// is invalid.
        /// </summary>
        public Point3D GetPointAt_WithoutPointsValidationCheck(int x, int y)
        {
            return Plane.Origin + x * CellWidth * Plane.XAxis + y * CellHeight * Plane.YAxis;
        }

        public Cell GetCellAt(int x, int y)
        {
            return new Cell(this, x, y);
        }

        /// <summary>
        /// Measures cell width and height from the first true entry that CellsMap.Iterate yields,
        /// then steps back row·CellWidth along X and column·CellHeight along Y from that cell's
        /// first corner to recover the grid origin. The new plane's axes are that cell's edge
        /// vectors.
        /// </summary>
        private void SetDimensionsAndPlane()
        {
            var coords = CellsMap.Iterate().FirstOrDefault(o => o.value);
            var cell = new Cell(this, coords.row, coords.column);
            CellHeight = cell.GetHeight();
            CellWidth = cell.GetWidth();
            var origin = cell.Points[0, 0] - cell.Plane.XAxis * coords.row * CellWidth - cell.Plane.YAxis * coords.column * CellHeight;
            Plane = new Plane3D(origin, cell.Points[1, 0] - cell.Points[0, 0], cell.Points[0, 1] - cell.Points[0, 0]);
        }

        private bool[,] GetCellsMap()
        {
            var xCount = Points.GetRowsCount();
            var yCount = Points.GetColumnsCount();
            // A cell is active only when all four of its corner points are valid.
            var map = new bool[xCount - 1, yCount - 1];
            for (int x = 0; x < xCount - 1; x++)
            {
                for (int y = 0; y < yCount - 1; y++)
                {
                    if (Points[x, y].IsValid && Points[x + 1, y].IsValid && Points[x + 1, y + 1].IsValid && Points[x, y + 1].IsValid)
                    {
                        map[x, y] = true;
                    }
                    else
                    {
                        map[x, y] = false;
                    }
                }
            }
            return map;
        }

        private bool[,] GetPointsMap()
        {
            var xCount = Points.GetRowsCount();
            var yCount = Points.GetColumnsCount();
            var map = new bool[xCount, yCount];
            for (int x = 0; x < xCount; x++)
            {
                for (int y = 0; y < yCount; y++)
                {
                    if (Points[x, y].IsValid)
                    {
                        map[x, y] = true;
                    }
                    else
                    {
                        map[x, y] = false;
                    }
                }
            }
            return map;
        }

        /// <summary>
        /// Each original cell is split into (xDensity + 1) by (yDensity + 1) steps, so the result
        /// has (xCount - 1)·(xDensity + 1) + 1 points along x; for 3 points and xDensity 1 that is
        /// 2·2 + 1 = 5. The cell loop writes only the samples starting at each cell corner, so the
        /// last index in each direction is filled by the two edge loops and the final corner
        /// assignment.
        /// </summary>
        public Point3D[,] Densify(int xDensity, int yDensity)
        {
            var xCount = Points.GetLength(0);
            var yCount = Points.GetLength(1);
            var xLength = (xCount - 1) * (xDensity + 1) + 1;
            var yLength = (yCount - 1) * (yDensity + 1) + 1;
            var result = new Point3D[xLength, yLength];

            // main cells first
            for (int x = 0; x < xCount - 1; x++)
            {
                for (int y = 0; y < yCount - 1; y++)
                {
                    // Samples lie on the parallelogram spanned from p1 by the edges to p2 and p3;
                    // the fourth corner only takes part in the validity test. An invalid cell
                    // marks its whole block of samples invalid.
                    var cellValid = Points[x, y].IsValid && Points[x + 1, y].IsValid && Points[x, y + 1].IsValid && Points[x + 1, y + 1].IsValid;
                    var p1 = Points[x, y];
                    var p2 = Points[x + 1, y];
                    var p3 = Points[x, y + 1];
                    var xLineLength = p1.DistanceTo(p2);
                    var yLineLength = p1.DistanceTo(p3);
                    var xDelta = xLineLength / (xDensity + 1);
                    var yDelta = yLineLength / (yDensity + 1);
                    var xv = p2 - p1;
                    xv.Normalize();
                    xv = xv * xDelta;
                    var yv = p3 - p1;
                    yv.Normalize();
                    yv = yv * yDelta;
                    for (int dx = 0; dx <= xDensity; dx++)
                    {
                        for (int dy = 0; dy <= yDensity; dy++)
                        {
                            var xind = (xDensity + 1) * x + dx;
                            var yind = (yDensity + 1) * y + dy;
                            if (cellValid)
                            {
                                var p = p1 + xv * dx + yv * dy;
                                result[xind, yind] = p;
                            }
                            else
                            {
                                result[xind, yind] = Point3D.Invalid;
                            }
                        }
                    }
                }
            }

            // bottom row
            var last_x = xCount - 1;
            var last_y = yCount - 1;
            for (int x = 0; x < xCount - 1; x++)
            {
                var cellValid = Points[x, last_y].IsValid && Points[x + 1, last_y].IsValid;
                var p1 = Points[x, last_y];
                var p2 = Points[x + 1, last_y];
                var xLineLength = p1.DistanceTo(p2);
                var delta = xLineLength / (xDensity + 1);
                var v = p2 - p1;
                v.Normalize();
                v = v * delta;
                for (int dx = 0; dx <= xDensity; dx++)
                {
                    var xind = (xDensity + 1) * x + dx;
                    if (cellValid)
                    {
                        var p = p1 + v * dx;
                        result[xind, yLength - 1] = p;
                    }
                    else
                    {
                        result[xind, yLength - 1] = Point3D.Invalid;
                    }
                }
            }
            // add closing cell
            for (int y = 0; y < yCount - 1; y++)
            {
                var cellValid = Points[last_x, y].IsValid && Points[last_x, y + 1].IsValid;
                var p1 = Points[last_x, y];
                var p2 = Points[last_x, y + 1];
                var yLineLength = p1.DistanceTo(p2);
                var delta = yLineLength / (yDensity + 1);
                var v = p2 - p1;
                v.Normalize();
                v = v * delta;
                for (int dy = 0; dy <= yDensity; dy++)
                {
                    var yind = (yDensity + 1) * y + dy;
                    if (cellValid)
                    {
                        var p = p1 + v * dy;
                        result[xLength - 1, yind] = p;
                    }
                    else
                    {
                        result[xLength - 1, yind] = Point3D.Invalid;
                    }
                }
            }
            // The far corner falls outside both edge loops, whose largest index is one short of
            // the array end.
            result[xLength - 1, yLength - 1] = Points[last_x, last_y].IsValid ? Points[last_x, last_y] : Point3D.Invalid;
            return result;
        }

        /// <summary>
        /// The copy gets its own arrays from Array.Clone, so replacing elements in one grid's
        /// arrays does not show in the other; Plane is assigned as is.
        /// </summary>
        public Grid DeepCopy()
        {
            return new Grid(1, 1)
            {
                Plane = Plane,
                CellHeight = CellHeight,
                CellWidth = CellWidth,
                Points = (Point3D[,])Points.Clone(),
                CellsMap = (bool[,])CellsMap.Clone(),
                PointsMap = (bool[,]?)PointsMap?.Clone()
            };
        }
    }
}
