/*
 * Treats a Point3d[,] indexed [row, col] as a grid of modules, where a point that fails IsValid
 * (such as Point3d.Unset) is a hole. Rows step along the Y vector and columns along the X vector,
 * so row + 1 is "up" and col + 1 is "right". Grids are built from a start point and two vectors or
 * from a rectangle, and points are classified by their orthogonal and diagonal valid neighbours.
 * Points are removed by setting them to Point3d.Unset, in place, by runs, columns, radius or
 * polyline containment. Geometry is derived from the surviving points: planes, widths, cell
 * rectangles, outlines and areas.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using DorvoTor.RhinoX.Algorithms;
using DorvoTor.Geometry.Algorithms.MaxiumRectangleFinder;
using DorvoTor.Collections;
using DorvoTor.Geometry.Primitives;
using DorvoTor.RhinoX.Converters;


namespace DorvoTor.RhinoX.Extensions;

public static class PointMatrixExtensions
{
    /// <summary>
    /// Tries the four corner tests in a fixed order and returns true as soon as one matches; a
    /// point that matches none of them (an interior or edge point) gives false.
    /// </summary>
    public static bool IsConvexCorner(Point3d[,] pts, (int row, int col) location)
    {
        if (IsTopLeftConvexCorner(pts, location.row, location.col))
        {
            return true;
        }
        if (IsTopRightConvexCorner(pts, location.row, location.col))
        {
            return true;
        }
        if (IsLowRightConvexCorner(pts, location.row, location.col))
        {
            return true;
        }
        return IsLowLeftConvexCorner(pts, location.row, location.col);
    }

    /// <summary>
    /// Bottom-left corner: the point must be valid, have nothing valid to its left (col - 1) or
    /// below (row - 1), and have valid neighbours above and to the right. A check is skipped when
    /// that neighbour lies outside the grid, so a lone valid point in a 1x1 grid passes every test.
    /// </summary>
    public static bool IsLowLeftConvexCorner(Point3d[,] pts, int row, int col)
    {
        if (!pts[row, col].IsValid)
        {
            return false;
        }

        // On the top row there is no point above, so the "above must be valid" rule is treated as
        // met rather than failed.
        if (row != pts.GetRowsCount() - 1 && !pts[row + 1, col].IsValid)
        {
            return false;
        }
        if (col != 0 && pts[row, col - 1].IsValid)
        {
            return false;
        }
        if (row != 0 && pts[row - 1, col].IsValid)
        {
            return false;
        }
        if (col != pts.GetColumnsCount() - 1 && !pts[row, col + 1].IsValid)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Top-left corner: nothing valid above (row + 1) or to the left, with valid neighbours below
    /// (row - 1) and to the right; out-of-grid neighbours satisfy their check.
    /// </summary>
    public static bool IsTopLeftConvexCorner(Point3d[,] pts, int row, int col)
    {
        if (!pts[row, col].IsValid)
        {
            return false;
        }

        if (row > 0 && !pts[row - 1, col].IsValid)
        {
            return false;
        }
        if (col != pts.GetColumnsCount() - 1 && !pts[row, col + 1].IsValid)
        {
            return false;
        }
        if (row != pts.GetRowsCount() - 1 && pts[row + 1, col].IsValid)
        {
            return false;
        }
        if (col != 0 && pts[row, col - 1].IsValid)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Bottom-right corner: nothing valid below or to the right, with valid neighbours above and to
    /// the left.
    /// </summary>
    public static bool IsLowRightConvexCorner(Point3d[,] pts, int row, int col)
    {
        if (!pts[row, col].IsValid)
        {
            return false;
        }

        if (row != pts.GetRowsCount() - 1 && !pts[row + 1, col].IsValid)
        {
            return false;
        }
        if (col != 0 && !pts[row, col - 1].IsValid)
        {
            return false;
        }
        if (row != 0 && pts[row - 1, col].IsValid)
        {
            return false;
        }
        if (col != pts.GetColumnsCount() - 1 && pts[row, col + 1].IsValid)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Top-right corner: nothing valid above or to the right, with valid neighbours below and to
    /// the left.
    /// </summary>
    public static bool IsTopRightConvexCorner(Point3d[,] pts, int row, int col)
    {
        if (!pts[row, col].IsValid)
        {
            return false;
        }

        if (row != 0 && !pts[row - 1, col].IsValid)
        {
            return false;
        }
        if (col != pts.GetColumnsCount() - 1 && pts[row, col + 1].IsValid)
        {
            return false;
        }
        if (row != pts.GetRowsCount() - 1 && pts[row + 1, col].IsValid)
        {
            return false;
        }
        if (col != 0 && !pts[row, col - 1].IsValid)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Counts the valid orthogonal neighbours, from 0 to 4; neighbours outside the grid are not
    /// counted, and the point at [row, col] itself is never checked.
    /// </summary>
    public static int NeumannNeighboursCount(Point3d[,] pts, int row, int col)
    {
        int count = 0;
        // up neighbour
        if (row != pts.GetRowsCount() - 1 && pts[row + 1, col].IsValid)
        {
            count++;
        }
        // left neighbour
        if (col != 0 && pts[row, col - 1].IsValid)
        {
            count++;
        }
        // bottom neighbour
        if (row != 0 && pts[row - 1, col].IsValid)
        {
            count++;
        }
        // right neighbour
        if (col != pts.GetColumnsCount() - 1 && pts[row, col + 1].IsValid)
        {
            count++;
        }
        return count;
    }


    /// <summary>
    /// Counts the four diagonal neighbours here and adds the orthogonal count, so the result ranges
    /// from 0 to 8; an interior point in a fully valid grid gives 8, and a corner of a fully valid
    /// grid gives 3.
    /// </summary>
    public static int MooreNeighboursCount(Point3d[,] pts, int row, int col)
    {
        int count = 0;
        int maxRow = pts.GetRowsCount() - 1;
        int maxCol = pts.GetColumnsCount() - 1;
        // up right neighbour
        if (row != maxRow && col != maxCol && pts[row + 1, col + 1].IsValid)
        {
            count++;
        }
        // up left neighbour
        if (row != maxRow && col != 0 && pts[row + 1, col - 1].IsValid)
        {
            count++;
        }
        // low right neighbour
        if (row != 0 && col != maxCol && pts[row - 1, col + 1].IsValid)
        {
            count++;
        }
        // low left neighbour
        if (row != 0 && col != 0 && pts[row - 1, col - 1].IsValid)
        {
            count++;
        }
        count += NeumannNeighboursCount(pts, row, col);

        return count;
    }

    /// <summary>
    /// Builds a 0/1 mask of the same size: 1 where the point is valid and not Point3d.Unset,
    /// otherwise 0.
    /// </summary>
    public static int[,] GetBinaryMatrix(Point3d[,] pts)
    {
        int rows = pts.GetRowsCount();
        int cols = pts.GetColumnsCount();

        int[,] matrix = new int[rows, cols];

        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                var pt = pts[i, j];
                if (!pt.IsValid || pt == Point3d.Unset)
                {
                    matrix[i, j] = 0;
                }
                else
                {
                    matrix[i, j] = 1;
                }
            }
        }
        return matrix;
    }

    /// <summary>
    /// Creates a 2D matrix of points arranged on a grid. 
    /// Be aware that gridSizeX is the same as grid[0,j].Length. 
    /// Thus, it's length across a row and not within a column
    /// </summary>
    /// <param name="gridSizeX">Points count across a row</param>
    /// <param name="gridSizeY">Point count of a column</param>
    /// <param name="startPt">Initial point</param>
    /// <param name="vX">X modular vector</param>
    /// <param name="vY">Y modular vector</param>
    /// <returns>2D matrix of points of gridSizeY rows and gridSizeX columns</returns>
    public static Point3d[,] CreatePointMatrix(int gridSizeX, int gridSizeY, Point3d startPt, Vector3d vX, Vector3d vY)
    {
        // The first dimension is gridSizeY, so gridSizeX=3 and gridSizeY=2 give a [2, 3] array;
        // grid[i, j] = startPt + i*vY + j*vX.
        Point3d[,] grid = new Point3d[gridSizeY, gridSizeX];

        for (int i = 0; i < gridSizeY; i++)
        {
            Point3d startRow = startPt + i * vY;
            for (int j = 0; j < gridSizeX; j++)
            {
                Point3d current = startRow + j * vX;
                grid[i, j] = current;
            }
        }

        return grid;
    }

    /// <summary>
    /// The point count per side is the side length divided by the module, rounded up, and points
    /// start at corner 0 of the rectangle. For example, Width 10 with xModuleSize 3 gives 4 columns
    /// at 0, 3, 6 and 9, while Width 9 gives 3 columns at 0, 3 and 6, so the far edge is not
    /// included.
    /// </summary>
    public static Point3d[,] CreatePointMatrixInRectangle(Rectangle3d rect, double xModuleSize, double yModuleSize)
    {
        int gridSizeX = (int)System.Math.Ceiling(rect.Width / xModuleSize);
        int gridSizeY = (int)System.Math.Ceiling(rect.Height / yModuleSize);
        Point3d pt = rect.Corner(0);
        Vector3d vX = rect.Plane.XAxis * xModuleSize;
        Vector3d vY = rect.Plane.YAxis * yModuleSize;

        return CreatePointMatrix(gridSizeX, gridSizeY, pt, vX, vY);
    }

    
    /// <summary>
    /// Returns a grid of the same size that keeps the original point in every cell covered by at
    /// least one rectangle (inclusive FromRow..ToRow and FromColumn..ToColumn) and sets every other
    /// cell to Point3d.Unset. With no rectangles the loop body never runs, so every cell keeps
    /// default(Point3d), the origin.
    /// </summary>
    public static Point3d[,] GetJaggedGridFromMultipleRectangles(Point3d[,] boundingGrid, IEnumerable<MaximumRectangleFinderResult> maxRects)
    {
        Point3d[,] reducedGrid = new Point3d[boundingGrid.GetLength(0), boundingGrid.GetLength(1)];
        bool[,] isSet = new bool[boundingGrid.GetLength(0), boundingGrid.GetLength(1)];
        foreach (MaximumRectangleFinderResult rectangle in maxRects)
        {
            for (int i = 0; i < reducedGrid.GetRowsCount(); i++)
            {
                for (int j = 0; j < reducedGrid.GetColumnsCount(); j++)
                {
                    
                    if (i >= rectangle.FromRow && i <= rectangle.ToRow && j >= rectangle.FromColumn && j <= rectangle.ToColumn)
                    {
                        reducedGrid[i, j] = boundingGrid[i, j];
                        isSet[i, j] = true;
                    }
                    else
                    {
                        // isSet stops a later rectangle from erasing a cell that an earlier one
                        // kept, so the result is the union of all rectangles whatever their order.
                        if (!isSet[i, j])
                        {
                            // If the point is outside the rectangle, set it to Unset
                            reducedGrid[i, j] = Point3d.Unset;
                        }
                        else
                        {
                            // If the point is already set, do not change it
                            continue;
                        }
                    }
                }
            }
        }

        return reducedGrid;
    }


    /// <summary>
    /// Walks the rectangle's four corner grid points, from (FromRow, FromColumn) to (FromRow,
    /// ToColumn) to (ToRow, ToColumn) to (ToRow, FromColumn), then repeats the first point so the
    /// polyline is closed.
    /// </summary>
    public static Polyline GetPolyline(Point3d[,] boundingGrid, MaximumRectangleFinderResult rectangle)
    {
        // Create a polyline from the rectangle coordinates
        return new Polyline(new[] {
                                    boundingGrid[rectangle.FromRow, rectangle.FromColumn],
                                    boundingGrid[rectangle.FromRow, rectangle.ToColumn],
                                    boundingGrid[rectangle.ToRow, rectangle.ToColumn],
                                    boundingGrid[rectangle.ToRow, rectangle.FromColumn],
                                    boundingGrid[rectangle.FromRow, rectangle.FromColumn] // Close the polyline
                                });
    }


    /// <summary>
    /// Uses only the outline polyline returned by ConcaveHullOrthogonal.Run, and measures the area
    /// enclosed by that outline.
    /// </summary>
    public static double GetArea(this Point3d[,] pts)
    {
        var (polyline, _) = ConcaveHullOrthogonal.Run(pts);
        return polyline.ToNurbsCurve().GetArea();
    }

    /// <summary>
    /// Counts columns that hold at least minValidPointsInColumn valid points and returns true as
    /// soon as minValidColumns is reached. With minValidColumns of 0 or less it returns true after
    /// the first column, but an array with no columns always gives false.
    /// </summary>
    public static bool IsValid(this Point3d[,] pts, int minValidColumns, int minValidPointsInColumn)
    {
        int columnsCount = pts.GetColumnsCount();
        int validColumns = 0;
        for (int i = 0; i < columnsCount; i++)
        {
            Point3d[] column = pts.GetColumn(i);
            bool isValid = column.IsValid(minValidPointsInColumn);
            if (isValid)
            {
                validColumns++;
            }

            if (validColumns >= minValidColumns)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true once minValidPts valid points have been seen, without having to be consecutive;
    /// an empty array gives false even when minValidPts is 0.
    /// </summary>
    public static bool IsValid(this Point3d[] pts, int minValidPts)
    {
        int validPoints = 0;
        for (int i = 0; i < pts.Length; i++)
        {
            if (pts[i].IsValid)
            {
                validPoints++;
            }

            if (validPoints >= minValidPts)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Works column by column, from row 0 upward, and removes every run of consecutive valid points
    /// shorter than minValidFollowingPoints, in place. For example, with height 6, a minimum of 3
    /// and rows 0, 1, 3, 4, 5 valid: the run 0–1 has length 2 and is cleared, while the run 3–5 has
    /// length 3 and is kept.
    /// </summary>
    public static void ReduceShortColumns(this Point3d[,] pts, int minValidFollowingPoints)
    {
        int width = pts.GetColumnsCount();
        int height = pts.GetRowsCount();
        for (int i = 0; i < width; i++)
        {
            int someValidPoints = 0;
            int maxFirstRow = -1;
            bool wasPrevValid = false;
            for (int j = 0; j < height; j++)
            {
                bool isCurrentValid = pts[j, i].IsValid;
                // An invalid-to-valid step marks the start row of a new run; the non-short-circuit
                // & gives the same result here as &&.
                if (!wasPrevValid & isCurrentValid)
                {
                    maxFirstRow = j;
                }

                if (isCurrentValid)
                {
                    someValidPoints++;
                }

                // A run closes either on the first invalid row after it or at the last row;
                // someValidPoints is reset afterwards so the next run is counted from zero.
                if ((wasPrevValid && !isCurrentValid) || j == height - 1)
                {
                    if (someValidPoints != 0 && someValidPoints < minValidFollowingPoints)
                    {
                        // The cleared range ends at j, which on a valid-to-invalid step is the
                        // invalid row just after the run; unsetting that row again leaves it
                        // invalid.
                        pts.UnsetColumnPart(i, maxFirstRow, j);
                    }

                    someValidPoints = 0;
                }

                wasPrevValid = isCurrentValid;
            }
        }
    }


    /// <summary>
    /// Applies the column rule to rows by rotating so rows become columns, reducing, and rotating
    /// back; the result is the returned matrix.
    /// </summary>
    public static Point3d[,] ReduceShortRows(this Point3d[,] pts, int minValidFollowingPoints)
    {
        Point3d[,] rotated = pts.RotateClockwise();
        rotated.ReduceShortColumns(minValidFollowingPoints);
        return rotated.RotateCounterclockwise();
    }


    public static void UnsetColumn(this Point3d[,] pts, int columnIndex)
    {
        var height = pts.GetRowsCount();
        for (int i = 0; i < height; i++)
        {
            pts[i, columnIndex] = Point3d.Unset;
        }
    }


    /// <summary>
    /// Both row bounds are inclusive; if firstRow is greater than lastRow nothing changes, and
    /// indices outside the array throw IndexOutOfRangeException.
    /// </summary>
    public static void UnsetColumnPart(this Point3d[,] pts, int columnIndex, int firstRow, int lastRow)
    {
        for (int i = firstRow; i <= lastRow; i++)
        {
            pts[i, columnIndex] = Point3d.Unset;
        }
    }


    /// <summary>
    /// Scans from the last column leftward but stops before column 0, so points that exist only in
    /// column 0 give 0. The result is the valid count of the rightmost non-empty column, or 0 when
    /// no column from 1 upward has valid points.
    /// </summary>
    public static int GetValidLengthOfFirstValidColumnFromRight(this Point3d[,] pts)
    {
        int validPointsInColumn = 0;
        int columns = pts.GetColumnsCount();
        // exclude first column
        for (int i = columns - 1; i > 0; i--)
        {
            Point3d[] column = pts.GetColumn(i);
            int validPoints = column.GetValidPointsCount();
            if (validPoints > 0)
            {
                validPointsInColumn = validPoints;
                break;
            }
        }

        return validPointsInColumn;
    }


    /// <summary>
    /// Same as the right-hand version, but scans from column 0 rightward and includes column 0.
    /// </summary>
    public static int GetValidLengthOfFirstValidColumnFromLeft(this Point3d[,] pts)
    {
        int validPointsInColumn = 0;
        int columns = pts.GetColumnsCount();
        // include first column
        for (int i = 0; i < columns; i++)
        {
            Point3d[] column = pts.GetColumn(i);
            int validPoints = column.GetValidPointsCount();
            if (validPoints > 0)
            {
                validPointsInColumn = validPoints;
                break;
            }
        }

        return validPointsInColumn;
    }


    /// <summary>
    /// Returns int.MinValue when no column has a valid point, so callers must test for that value
    /// before using it as an index.
    /// </summary>
    public static int GetIdOfFirstValidColumnFromLeft(this Point3d[,] pts)
    {
        int id = int.MinValue;
        int columns = pts.GetColumnsCount();
        for (int i = 0; i < columns; i++)
        {
            Point3d[] column = pts.GetColumn(i);
            int validPoints = column.GetValidPointsCount();
            if (validPoints > 0)
            {
                id = i;
                break;
            }
        }

        return id;
    }


    /// <summary>
    /// Clears every valid point in the leftmost non-empty column and returns how many were cleared;
    /// only that one column is touched, and 0 means the grid had no valid points.
    /// </summary>
    public static int UnsetFirstValidColumnFromLeft(this Point3d[,] pts)
    {
        int height = pts.GetRowsCount();
        bool found = false;
        int unsetCount = 0;

        for (int i = 0; i < pts.GetColumnsCount(); i++) // column iteration
        {
            for (int j = 0; j < height; j++) // row iteration
            {
                if (pts[j, i].IsValid)
                {
                    unsetCount++;
                    pts[j, i] = Point3d.Unset;
                    found = true;
                }
            }

            if (found)
            {
                break;
            }
        }

        return unsetCount;
    }


    /// <summary>
    /// Clears up to modulesToReduceCount valid points in the leftmost non-empty column, from row 0
    /// upward. If that column holds fewer valid points, all of them are cleared and the returned
    /// count is smaller; the next column is not touched.
    /// </summary>
    public static int UnsetFrontPartOfFirstValidColumnFromLeft(this Point3d[,] pts, int modulesToReduceCount)
    {
        int height = pts.GetRowsCount();
        bool found = false;
        int unsetCount = 0;
        if (modulesToReduceCount <= 0)
        {
            return unsetCount;
        }

        for (int i = 0; i < pts.GetColumnsCount(); i++) // column iteration
        {

            for (int j = 0; j < height; j++) // row iteration
            {
                if (pts[j, i].IsValid)
                {
                    unsetCount++;
                    pts[j, i] = Point3d.Unset;
                    found = true;
                    // This break only leaves the row loop; found then stops the column loop, so at
                    // most one column is changed.
                    if (unsetCount >= modulesToReduceCount)
                    {
                        break;
                    }
                }
            }

            if (found)
            {
                break;
            }
        }

        return unsetCount;
    }


    /// <summary>
    /// Same as the front version, but walks the leftmost non-empty column from the top row
    /// downward, so the highest valid points are cleared first.
    /// </summary>
    public static int UnsetBackPartOfFirstValidColumnFromLeft(this Point3d[,] pts, int modulesToReduceCount)
    {
        int height = pts.GetRowsCount();
        bool found = false;
        int unsetCount = 0;
        if (modulesToReduceCount <= 0)
        {
            return unsetCount;
        }

        for (int i = 0; i < pts.GetColumnsCount(); i++) // column iteration
        {

            for (int j = height - 1; j >= 0; j--) // row iteration
            {
                if (pts[j, i].IsValid)
                {
                    unsetCount++;
                    pts[j, i] = Point3d.Unset;
                    found = true;
                    if (unsetCount >= modulesToReduceCount)
                    {
                        break;
                    }
                }
            }

            if (found)
            {
                break;
            }
        }

        return unsetCount;
    }


    /// <summary>
    /// Clears the rightmost non-empty column, but the loop condition i &gt; 0 never reaches column
    /// 0, so a grid whose only valid points are in column 0 is left unchanged and 0 is returned.
    /// </summary>
    public static int UnsetFirstValidColumnFromRight(this Point3d[,] pts)
    {
        int height = pts.GetRowsCount();
        bool found = false;
        int unsetCount = 0;
        for (int i = pts.GetColumnsCount() - 1; i > 0; i--) // column iteration
        {
            for (int j = 0; j < height; j++) // row iteration
            {
                if (pts[j, i].IsValid)
                {
                    unsetCount++;
                    pts[j, i] = Point3d.Unset;
                    found = true;
                }
            }

            if (found)
            {
                break;
            }
        }

        return unsetCount;
    }


    /// <summary>
    /// Unlike UnsetFirstValidColumnFromRight, this includes column 0; it returns int.MinValue when
    /// the grid has no valid points.
    /// </summary>
    public static int GetIdOfFirstValidColumnFromRight(this Point3d[,] pts)
    {
        int id = int.MinValue;
        for (int i = pts.GetColumnsCount() - 1; i >= 0; i--)
        {
            Point3d[] column = pts.GetColumn(i);
            int validPoints = column.GetValidPointsCount();
            if (validPoints > 0)
            {
                id = i;
                break;
            }
        }

        return id;
    }


    public static void UnsetRow(this Point3d[,] pts, int rowIndex)
    {
        int columns = pts.GetColumnsCount();
        for (int i = 0; i < columns; i++)
        {
            pts[rowIndex, i] = Point3d.Unset;
        }
    }


    /// <summary>
    /// Returns the largest per-column count of valid points. The scan stops early when a column is
    /// completely valid, because no column can exceed the row count.
    /// </summary>
    public static int GetDepthCount(this Point3d[,] pts)
    {
        int depth = 0;
        int height = pts.GetRowsCount();
        for (int i = 0; i < pts.GetColumnsCount(); i++)
        {
            Point3d[] column = pts.GetColumn(i);
            int validPoints = column.GetValidPointsCount();
            if (validPoints > depth)
            {
                depth = validPoints;
            }
            if (validPoints == height)
            {
                break;
            }
        }
        return depth;
    }


    /// <summary>
    /// Finds the smallest and largest row and column indices that contain a valid point, and trims
    /// the grid to that box.
    /// </summary>
    public static Point3d[,] RemoveInvalidRowsAndColumns(this Point3d[,] pts)
    {
        int top = 0;
        int left = 0;
        int right = pts.GetColumnsCount() - 1;
        int bottom = pts.GetRowsCount() - 1;

        // loop through each column
        for (int i = 0; i < pts.GetColumnsCount(); i++)
        {
            if (pts.GetColumn(i).Any(o => o.IsValid))
            {
                left = i;
                break;
            }
        }

        for (int i = pts.GetColumnsCount() - 1; i >= 0; i--)
        {
            if (pts.GetColumn(i).Any(o => o.IsValid))
            {
                right = i;
                break;
            }
        }

        // loop through each row
        for (int i = 0; i < pts.GetRowsCount(); i++)
        {
            if (pts.GetRow(i).Any(o => o.IsValid))
            {
                top = i;
                break;
            }
        }

        for (int i = pts.GetRowsCount() - 1; i >= 0; i--)
        {
            if (pts.GetRow(i).Any(o => o.IsValid))
            {
                bottom = i;
                break;
            }
        }

        // If the grid has no valid points, no loop assigns a bound, so the full extents 0..last
        // are passed on.
        return pts.Trim(top, left, bottom, right);
    }


    /// <summary>
    /// Unsets every cell with fewer than minNeighbours valid orthogonal neighbours; a value of 0 or
    /// less clears nothing. With 2, a point that has one valid orthogonal neighbour is cleared.
    /// </summary>
    public static void CleanSmallNeumannNeighbourhoods(this Point3d[,] pts, int minNeighbours)
    {
        // Counting on an unchanged copy makes the result independent of scan order; counting on
        // pts would let points cleared earlier in the scan lower the counts of later ones.
        Point3d[,] counted = pts.DeepCopy();
        for (int i = 0; i < pts.GetRowsCount(); i++)
        {
            for (int j = 0; j < pts.GetColumnsCount(); j++)
            {
                if (NeumannNeighboursCount(counted, i, j) < minNeighbours)
                {
                    pts[i, j] = Point3d.Unset;
                }
            }
        }
    }


    /// <summary>
    /// Same as the Neumann version, but uses the 8-cell Moore count and again counts on a snapshot
    /// copy.
    /// </summary>
    public static void CleanSmallMooreNeighbourhoods(this Point3d[,] pts, int minNeighbours)
    {
        Point3d[,] counted = pts.DeepCopy();
        for (int i = 0; i < pts.GetRowsCount(); i++)
        {
            for (int j = 0; j < pts.GetColumnsCount(); j++)
            {
                if (MooreNeighboursCount(counted, i, j) < minNeighbours)
                {
                    pts[i, j] = Point3d.Unset;
                }
            }
        }
    }


    /// <summary>
    /// Returns a new matrix of the same shape with every point, including Unset ones, multiplied by
    /// xform; pts is not written to.
    /// </summary>
    public static Point3d[,] Transform(this Point3d[,] pts, Transform xform)
    {
        int width = pts.GetColumnsCount();
        int height = pts.GetRowsCount();

        Point3d[,] newPts = new Point3d[height, width];
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                Point3d newPt = xform * pts[i, j];
                newPts[i, j] = newPt;
            }
        }
        return newPts;
    }


    /// <summary>
    /// Point3d is a struct, so copying element by element gives an array whose changes never reach
    /// the source.
    /// </summary>
    public static Point3d[,] DeepCopy(this Point3d[,] pts)
    {
        int height = pts.GetRowsCount();
        int width = pts.GetColumnsCount();

        Point3d[,] newPts = new Point3d[height, width];
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                newPts[i, j] = pts[i, j];
            }
        }
        return newPts;
    }

    /// <summary>
    /// Needs at least 2 rows and 2 columns. The plane's X axis runs toward column + 1 and its Y
    /// axis toward row + 1, matching vX and vY in CreatePointMatrix.
    /// </summary>
    public static bool TryGetPlane(this Point3d[,] pts, out Plane plane)
    {
        plane = Plane.Unset;
        if (pts.GetColumnsCount() < 2)
        {
            return false;
        }
        if (pts.GetRowsCount() < 2)
        {
            return false;
        }

        Point3d corner = pts[0, 0];
        Point3d yRef = pts[1, 0];
        Point3d xRef = pts[0, 1];
        // When the grid's own corner or one of its two neighbours is a hole, the code searches in
        // row order for the first valid point whose row + 1 and col + 1 neighbours are also valid.
        if (!corner.IsValid || !xRef.IsValid || !yRef.IsValid)
        {
            int colCount = pts.GetColumnsCount();
            int rowsCount = pts.GetRowsCount();
            bool breakOuter = false;
            for (int rowIdx = 0; rowIdx < rowsCount - 1; rowIdx++)
            {
                for (int colIdx = 0; colIdx < colCount - 1; colIdx++)
                {
                    corner = pts[rowIdx, colIdx];
                    if (!corner.IsValid)
                    {
                        continue;
                    }
                    yRef = pts[rowIdx + 1, colIdx];
                    if (!yRef.IsValid)
                    {
                        continue;
                    }
                    xRef = pts[rowIdx, colIdx + 1];
                    if (!xRef.IsValid)
                    {
                        continue;
                    }
                    breakOuter = true;
                    break;
                }

                if (breakOuter)
                {
                    break;
                }
            }
        }

        // If the search found no such cell, its last step left at least one of the three points
        // invalid, so this check turns a failed search into false.
        if (!corner.IsValid || !xRef.IsValid || !yRef.IsValid)
        {
            return false;
        }

        // The plane is built from an origin, a point on X and a point in the plane; three
        // collinear points make it invalid, so its IsValid is the return value.
        plane = new Plane(corner, xRef, yRef);
        return plane.IsValid;
    }

    /// <summary>
    /// Distance along row 0 from the first to the last column; only an exact Point3d.Unset at
    /// either end throws, and other invalid points are measured as they are.
    /// </summary>
    public static double GetWidth(this Point3d[,] pts)
    {
        Point3d fromPt = pts[0, 0];
        if (fromPt == Point3d.Unset)
        {
            throw new ArgumentException("GetHeight first point is not valid.");
        }
        Point3d toPt = pts[0, pts.GetColumnsCount() - 1];
        if (toPt == Point3d.Unset)
        {
            throw new ArgumentException("GetHeight last point is not valid.");
        }

        return fromPt.DistanceTo(toPt);
    }


    /// <summary>
    /// Distance along column 0 from row 0 to the last row, with the same Point3d.Unset checks as
    /// GetWidth.
    /// </summary>
    public static double GetHeight(this Point3d[,] pts)
    {
        Point3d fromPt = pts[0, 0];
        if (fromPt == Point3d.Unset)
        {
            throw new ArgumentException("GetHeight first point is not valid.");
        }
        Point3d toPt = pts[pts.GetRowsCount() - 1, 0];
        if (toPt == Point3d.Unset)
        {
            throw new ArgumentException("GetHeight last point is not valid.");
        }

        return fromPt.DistanceTo(toPt);
    }


    public static int GetValidPointsCount(this Point3d[,] pts)
    {
        int count = 0;
        for (int i = 0; i < pts.GetRowsCount(); i++)
        {
            for (int j = 0; j < pts.GetColumnsCount(); j++)
            {
                if (pts[i, j].IsValid)
                {
                    count++;
                }
            }
        }
        return count;
    }


    /// <summary>
    /// Returns a new matrix that keeps each point whose containment against the curve, tested in
    /// the curve's own plane, equals containment, or is Coincident when canCoincide is true; all
    /// other cells become Unset.
    /// </summary>
    public static Point3d[,] Contains(this Point3d[,] ptMatrix, Curve curve, PointContainment containment, bool canCoincide, double tolerance)
    {
        if (!curve.TryGetPlane(out Plane plane))
        {
            // A curve with no plane gives default, a null array, not an empty one.
            return default;
        }
        var cols = ptMatrix.GetColumnsCount();
        var rows = ptMatrix.GetRowsCount();
        var pts = new Point3d[rows, cols];
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                var pt = ptMatrix[i, j];
                PointContainment ptContainment = curve.Contains(pt, plane, tolerance);
                if (ptContainment == containment || (canCoincide && ptContainment == PointContainment.Coincident))
                {
                    pts[i, j] = pt;
                }
                else
                {
                    pts[i, j] = Point3d.Unset;
                }
            }
        }
        return pts;
    }


    /// <summary>
    /// The TryGetPlane result is not checked, so on failure Plane.Unset is passed on. The two
    /// diagonal corners are [0, 0] and the last row and last column.
    /// </summary>
    public static Rectangle3d GetBorderRectangle3d(this Point3d[,] pts)
    {
        pts.TryGetPlane(out var plane);
        return new Rectangle3d(plane, pts[0, 0], pts[pts.GetRowsCount() - 1, pts.GetColumnsCount() - 1]);
    }

    #region Rectangles
    /// <summary>
    /// The cell at (row, col) is the 2x2 block from (row, col) to (row + 1, col + 1); row must be
    /// at most rows − 2 and col at most cols − 2, and all four corners must be valid.
    /// </summary>
    public static bool CanBeRectangle(this Point3d[,] pts, int row, int col)
    {
        int rows = pts.GetRowsCount();
        int cols = pts.GetColumnsCount();
        if (row < 0 || row >= rows -1)
        {
            return false;
        }
        if (col < 0 || col >= cols - 1)
        {
            return false;
        }
        if (!pts[row, col].IsValid)
        {
            return false;
        }
        if (!pts[row + 1, col].IsValid)
        {
            return false;
        }
        if (!pts[row + 1, col + 1].IsValid)
        {
            return false;
        }
        if (!pts[row, col + 1].IsValid)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// True for a valid cell that is either in row 0 or whose cell below (row − 1) has an invalid
    /// lower corner, so it starts a vertical run of cells.
    /// </summary>
    public static bool IsFirstRectangleInColumn(this Point3d[,] pts, int row, int col)
    {
        if (!CanBeRectangle(pts, row, col))
        {
            return false;
        }
        if (row == 0)
        {
            return true;
        }
        if (!pts[row - 1, col].IsValid || !pts[row - 1, col + 1].IsValid)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Because CanBeRectangle already limits row to rows − 2, the first test only matches the top
    /// row of cells; otherwise the cell above must have an invalid upper corner.
    /// </summary>
    public static bool IsLastRectangleInColumn(this Point3d[,] pts, int row, int col)
    {
        if (!CanBeRectangle(pts, row, col))
        {
            return false;
        }
        if (row >= pts.GetRowsCount() - 2)
        {
            return true;
        }
        if (!pts[row + 2, col].IsValid || !pts[row + 2, col + 1].IsValid)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Uses the plane of the whole grid from TryGetPlane, not one built from this cell, and gives
    /// Rectangle3d.Unset for a cell that cannot be formed.
    /// </summary>
    public static Rectangle3d GetRectangle(this Point3d[,] pts, int row, int col)
    {
        if (!CanBeRectangle(pts, row, col))
        {
            return Rectangle3d.Unset;
        }

        pts.TryGetPlane(out Plane plane);
        return new Rectangle3d(plane, pts[row, col], pts[row + 1, col + 1]);
    }


    /// <summary>
    /// Midpoint of the cell diagonal: with [row, col] = (0,0,0) and [row + 1, col + 1] = (2,3,0),
    /// the result is (1,1.5,0).
    /// </summary>
    public static Point3d GetCellCenter(this Point3d[,] pts, int row, int col)
    {
        if (!CanBeRectangle(pts, row, col))
        {
            return Point3d.Unset;
        }

        return pts[row, col] + (pts[row + 1, col + 1] - pts[row, col]) / 2;
    }


    /// <summary>
    /// Scans in row order and returns the corners of the first complete cell, in the order (r,c),
    /// (r,c + 1), (r + 1,c + 1), (r + 1,c); all four values are Unset if no cell is complete.
    /// </summary>
    public static (Point3d pt1, Point3d pt2, Point3d pt3, Point3d pt4) GetFirstValidCellCorners(this Point3d[,] pts)
    {
        for (int row = 0; row < pts.GetRowsCount() - 1; row++)
        {
            for (int col = 0; col < pts.GetColumnsCount() - 1; col++)
            {
                if (pts.CanBeRectangle(row, col))
                {
                    return (pts[row, col], pts[row, col + 1], pts[row + 1, col + 1], pts[row + 1, col]);
                }
            }
        }
        return (Point3d.Unset, Point3d.Unset, Point3d.Unset, Point3d.Unset);
    }
    #endregion

    /// <summary>
    /// Unsets every valid point within radius of centerPoint, in place, and returns how many were
    /// cleared; the boundary is inclusive.
    /// </summary>
    public static int MarkPointsWithinRadiusInvalid(this Point3d[,] grid, Point3d centerPoint, double radius)
    {
        int count = 0;
        // Comparing squared distances avoids a square root per point: with radius 2 the limit is
        // 4, so a point exactly 2 away is cleared.
        double radiusOfEmptySpace2 = Math.Pow(radius, 2);
        int rows = grid.GetLength(0);
        int cols = grid.GetLength(1);
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                Point3d pt = grid[i, j];
                if (pt.IsValid && pt.DistanceToSquared(centerPoint) <= radiusOfEmptySpace2)
                {
                    count++;
                    grid[i, j] = Point3d.Unset;
                }
            }
        }
        return count;
    }


    /// <summary>
    /// Clears valid points that the polyline reports as contained.
    /// </summary>
    public static int MarkUnsetPointsInsidePolyline(this Point3d[,] grid, Polyline2D polyline)
        => MarkUnsetPointsByContainmentCondition(grid, polyline, true);


    /// <summary>
    /// Clears valid points that the polyline reports as not contained.
    /// </summary>
    public static int MarkUnsetPointsOutsidePolyline(this Point3d[,] grid, Polyline2D polyline)
        => MarkUnsetPointsByContainmentCondition(grid, polyline, false);

    /// <summary>
    /// A point is cleared when Polyline2D.Contains on its 2D projection equals shouldInsideBeUnset.
    /// Points that are already invalid are skipped and not counted, so the count is the number of
    /// points this call removed.
    /// </summary>
    private static int MarkUnsetPointsByContainmentCondition(Point3d[,] grid, Polyline2D polyline, bool shouldInsideBeUnset)
    {
        int count = 0;
        for (int i = 0; i < grid.GetLength(0); i++)
        {
            for (int j = 0; j < grid.GetLength(1); j++)
            {
                var pt = grid[i, j];
                if (pt.IsValid && polyline.Contains(pt.ToPoint2D()) == shouldInsideBeUnset)
                {
                    grid[i, j] = Point3d.Unset;
                    count++;
                }
            }
        }
        return count;
    }
}
