/*
 * Helpers for 2D grids of Point3D in which Point3D.Invalid marks an empty cell: creating an
 * all-invalid grid, cropping empty border rows and columns, counting filled cells and copying a
 * grid.
 */
using DorvoTor.Collections;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Extensions;

public static class Point3DMatrixExtensions
{
    public static Point3D[,] GetInvalidArray2D(int xCount, int yCount)
    {
		var points = new Point3D[xCount, yCount];
		for (var i = 0; i < xCount; i++)
		for (var j = 0; j < yCount; j++)
			points[i, j] = Point3D.Invalid;
		return points;
	}

    public static Point3D[,] RemoveInvalidRowsAndColumns(this Point3D[,] pts)
    {
        // The bounds default to the full grid, so a grid with no valid point comes back from Trim
        // at its full extent rather than empty.
        var iFirstColumn = 0;
        var iFirstRow = 0;
        var iLastColumn = pts.GetColumnsCount() - 1;
        var iLastRow = pts.GetRowsCount() - 1;
        // Each of the four scans stops at the first column or row, counted from its own side, that
        // holds at least one valid point.
        for (var i = 0; i < pts.GetColumnsCount(); i++)
        {
            var column = pts.GetColumn(i);
            if (column.Any(o => o.IsValid))
            {
                iFirstColumn = i;
                break;
            }
        }
        for (var i = pts.GetColumnsCount() - 1; i >= 0; i--)
		{
			var column = pts.GetColumn(i);
			if (column.Any(o => o.IsValid))
			{
				iLastColumn = i;
				break;
			}
		}
		for (var i = 0; i < pts.GetRowsCount(); i++)
		{
			var row = pts.GetRow(i);
			if (row.Any(o => o.IsValid))
			{
				iFirstRow = i;
				break;
			}
		}
		for (var i = pts.GetRowsCount() - 1; i >= 0; i--)
		{
			var row = pts.GetRow(i);
			if (row.Any(o => o.IsValid))
			{
				iLastRow = i;
				break;
			}
		}
        return pts.Trim(iFirstRow, iFirstColumn, iLastRow, iLastColumn);
    }

    public static int GetValidPointsCount(this Point3D[,] points)
    {
        int result = 0;
        int xCount = points.GetLength(0);
        int yCount = points.GetLength(1);
        for (int i = 0; i < xCount; i++)
        {
            for (int j = 0; j < yCount; j++)
            {
                if (points[i, j].IsValid)
                {
                    result++;
                }
            }
        }
        return result;
    }

    public static Point3D[,] DeepCopy(this Point3D[,] points)
    {
        int xCount = points.GetLength(0);
        int yCount = points.GetLength(1);
        // This builds a new array of the same shape with every cell assigned, so writing to cells
        // of the copy leaves the source array unchanged.
        var copy = new Point3D[xCount, yCount];
        for(int i = 0; i < xCount; i++)
        {
            for(int j = 0; j < yCount; j++)
            {
                copy[i, j] = points[i, j];
            }
        }
        return copy;
    }
}
