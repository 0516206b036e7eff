using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using DorvoTor.RhinoX.Extensions;
using DorvoTor.Collections;

namespace DorvoTor.RhinoX.Algorithms
{
  /// <summary>
  /// Walks the outline of a grid of points through 4-neighbour steps only, so the hull moves
  /// between adjacent grid cells.
  /// </summary>
  public static class ConcaveHullOrthogonal
  {
    /// <summary>
    /// Computes concave hull from a given matrix of points.
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    public static (Polyline polyline, Point3d[,] updatedMatrix) Run(Point3d[,] points)
    {
      // An empty or all-invalid grid makes the start search return (-1, -1), and indexing with
      // that throws; this and any other throw are returned as (null, null).
      try
      {
        var borderMatrix = ComputeBorderPoints(points);
        var polyline = ComputeHullOnBorderPoints(borderMatrix);
        // The returned matrix has the input's dimensions, so its indices line up with the input
        // grid.
        return (polyline, borderMatrix);
      }
      catch (Exception)
      {
        return (null, null);
      }
    }


    /// <summary>
    /// Computes the concave hull polyline on a matrix of border points (invalid respecively). 
    /// </summary>
    /// <param name="pts">A matrix of border points.</param>
    private static Polyline ComputeHullOnBorderPoints(Point3d[,] pts)
    {
      // Trim outer rows and columns that contain no valid points
      pts = TrimInvalidRowsAndColumns(pts);

      // Copy matrix and on it bipass all the processed number, in order to be able to go back in case of dead lock
      var updatedMatrix = pts.DeepCopy();

      // Create results collections
      var result = new List<Point3d>();
      // history holds the grid coordinates of each point in result, in the same order; history[0]
      // is the start cell.
      var history = new List<(int, int)>();

      // Find top-left-most point 
      var (analyzedRow, analizedColumn) = FindTopLeftMostValidPoint(pts, updatedMatrix);

      // Add point to a result
      result.Add(pts[analyzedRow, analizedColumn]);
      // FindTopLeftMostValidPoint has already marked the start cell invalid in updatedMatrix.
      history.Add((analyzedRow, analizedColumn));

      // Down preference is used until the bottom-right-most valid point is reached, then the flag is changed to false.
      bool isDownPreference = true;

      // Get the bottom-right-most valid point. Once this point reached the iteration stops going to the right.
      var (bRowIndex, bColumnIndex) = GetLastBottomRightValidPtCoordinates(pts);

      // Each pass marks at least one cell invalid, so the number of passes is capped at rows ×
      // columns; if the cap is reached before closing, the polyline stays open.
      for (int i = 0; i < pts.Length; i++)
      {

        // Select next point according to current row, column and isDownPreference value.
        var (nextRowIndex, nextColumnIndex) = SelectNextCoordinates(
          updatedMatrix, analyzedRow, analizedColumn, isDownPreference);

        // (-1, -1) means no valid 4-neighbour remains. The loop below then backtracks, dropping
        // the dead-end cell from result and history, until a neighbour is found.
        analyzedRow = nextRowIndex;
        analizedColumn = nextColumnIndex;
        // Steps back while no valid neighbour is found
        while (analyzedRow == -1 || analizedColumn == -1)
        {
          (analyzedRow, analizedColumn) = StepBackAndAnalyzeAgain(updatedMatrix, result, history, isDownPreference);
        }
        // A cell enters history only after a valid neighbour is found, so backtracking pops real
        // visits only.
        history.Add((analyzedRow, analizedColumn));

        // Checks if bottom right most valid point is selected and ajust isDownPreference value, so the bottom right point never occours twice.
        if (analyzedRow == bRowIndex && analizedColumn == bColumnIndex) { isDownPreference = false; }

        // Add new point to polyline
        result.Add(pts[analyzedRow, analizedColumn]);

        // Changes newly added point to invalid
        updatedMatrix[analyzedRow, analizedColumn] = Point3d.Unset;

        // Closes the polyline once the point is next to the start point.
        if (i != 0 && IsInNeumannNeighbourhood(history[0].Item1, history[0].Item2, analyzedRow, analizedColumn))
        {
          // The loop closes the polyline by repeating the first point. The i != 0 test stops the
          // first step, which is always next to the start, from closing it at once.
          result.Add(result[0]);
          break;
        }
      }
      return new Polyline(result);
    }

    /// <summary>
    /// Keeps only the valid points of a given matrix that have at least one invalid or missing neighbour.
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    private static Point3d[,] ComputeBorderPoints(Point3d[,] points)
    {
      // Get dimensions of a given matrix
      int colCount = points.GetColumnsCount();
      int rowCount = points.GetRowsCount();

      var confirmedBorderPoints = new List<Point3d>();

      // Prepare result matrix
      var resultMatrix = new Point3d[rowCount, colCount];
      // Iterate through each member of a given matrix
      for (int i = 0; i < rowCount; i++)
      {
        for (int h = 0; h < colCount; h++)
        {
          // A new Point3d array holds (0,0,0), which is valid, so every cell is written
          // explicitly; cells that are dropped become Unset.
          Point3d point = points[i, h];
          if (!point.IsValid)
          {
            resultMatrix[i, h] = Point3d.Unset;
            continue;
          }

          // If the point is a border point then keep it in the result matrix.
          if (IsBorderPoint(points, i, rowCount, h, colCount))
          {
            confirmedBorderPoints.Add(point);
            // Border points keep their original coordinates; all other cells become Unset.
            resultMatrix[i, h] = point;
          }
          else
          {
            resultMatrix[i, h] = Point3d.Unset;
          }
        }
      }

      // Return matrix with border points to fit a polyline
      return resultMatrix;
    }

    /// <summary>
    /// Checks if the point is a border point. Return true if at least one of eight neighbour points is Unset or missing.
    /// </summary>
    /// <param name="points"></param>
    /// <param name="row"></param>
    /// <param name="rowsCount"></param>
    /// <param name="column"></param>
    /// <param name="columnsCount"></param>
    /// <returns></returns>
    private static bool IsBorderPoint(Point3d[,] points, int row, int rowsCount, int column, int columnsCount)
    {
      // Right
      if (row + 1 > rowsCount - 1) { return true; }
      // Any neighbour outside the grid makes the cell a border cell, and each bound test returns
      // before its index could go out of range. Example: in a fully valid 3×3 grid only the centre
      // (1,1) is not a border cell.
      var point = points[row + 1, column];
      if (!point.IsValid) { return true; }

      // Right-Down
      if (row + 1 > rowsCount - 1 || column + 1 > columnsCount - 1) { return true; }
      var point1 = points[row + 1, column + 1];
      if (!point1.IsValid) { return true; }

      // Down
      if (column + 1 > columnsCount - 1) { return true; }
      var point2 = points[row, column + 1];
      if (!point2.IsValid) { return true; }

      // Down Left
      if (row - 1 < 0 || column + 1 > columnsCount - 1) { return true; }
      var point3 = points[row - 1, column + 1];
      if (!point3.IsValid) { return true; }

      // Left
      if (row - 1 < 0) { return true; }
      var point4 = points[row - 1, column];
      if (!point4.IsValid) { return true; }

      // Left-Up
      if (row - 1 < 0 || column - 1 < 0) { return true; }
      var point5 = points[row - 1, column - 1];
      if (!point5.IsValid) { return true; }

      // Up
      if (column - 1 < 0) { return true; }
      var point6 = points[row, column - 1];
      if (!point6.IsValid) { return true; }

      // Up-Right
      if (row + 1 > rowsCount - 1 || column - 1 < 0) { return true; }
      var point7 = points[row + 1, column - 1];
      if (!point7.IsValid) { return true; }

      // None of neighbous are "Unset"
      return false;
    }

    /// <summary>
    /// Updates the matrix (removes last added), removes latest item in <paramref name="result"/> and returns updated preivous item in result collection.
    /// </summary>
    /// <param name="updatedMatrix">Matrix of points that need to be checked for border.</param>
    /// <param name="result">Collection of points in concave hull.</param>
    /// <param name="history">Collection of visited coordinates.</param>
    /// <param name="isDownPreference"></param>
    /// <returns></returns>
    private static (int, int) StepBackAndAnalyzeAgain(Point3d[,] updatedMatrix, List<Point3d> result, List<(int, int)> history, bool isDownPreference)
    {
      // Mark the last used item in matrix as used. (Make it not a point).
      var p = history[history.Count - 1];
      // The popped cell stays invalid, so the retry below cannot choose it again.
      updatedMatrix[p.Item1, p.Item2] = Point3d.Unset;
      history.RemoveAt(history.Count - 1);

      // Removes last point from polyline
      result.RemoveAt(result.Count - 1);
      // Identifies previous point is order to find new point
      var p2 = history[history.Count - 1];
      // If history has run out, this access throws and Run returns (null, null).
      return SelectNextCoordinates(updatedMatrix, p2.Item1, p2.Item2, isDownPreference);
    }

    /// <summary>
    /// Iterates through columns from the left and returns the first valid point that has more than one valid neighbour. Valid points with fewer neighbours are invalidated.
    /// </summary>
    /// <param name="mainMatrix"></param>
    /// <param name="updatedMatrix"></param>
    /// <returns></returns>
    private static (int, int) FindTopLeftMostValidPoint(Point3d[,] mainMatrix, Point3d[,] updatedMatrix)
    {
      int rowsCount = mainMatrix.GetRowsCount();
      int colsCount = mainMatrix.GetColumnsCount();

      // Iterate through columns to find the left-most combinations
      for (int i = 0; i < colsCount - 1; i++)
      {
        for (int j = rowsCount - 1; j >= 0; j--)
        {
          var point = mainMatrix[j, i];
          if (point.IsValid)
          {
            // A start cell needs at least two valid 4-neighbours. Cells with fewer are marked
            // invalid in both matrices, so later counts treat them as gone.
            if (ValidNeumannNeighboursCount(mainMatrix, j, i) > 1)
            {
              updatedMatrix[j, i] = Point3d.Unset;
              return (j, i); 
            }
            else
            {
              mainMatrix[j, i] = Point3d.Unset;
              updatedMatrix[j, i] = Point3d.Unset;
            }
          }
        }
      }
      // (-1, -1) is returned when no cell qualifies.
      return (-1, -1);
    }

    /// <summary>
    /// Selects coordinates of next point according to the values of the current row, column and preference value for iteration direction.
    /// </summary>
    /// <param name="updatedMatrix"></param>
    /// <param name="analyzedRow"></param>
    /// <param name="analizedColumn"></param>
    /// <param name="isDownPreference">True if going to the right, false if going back to left.</param>
    /// <returns></returns>
    private static (int, int) SelectNextCoordinates(Point3d[,] updatedMatrix, int analyzedRow, int analizedColumn, bool isDownPreference)
    {
      // The first valid neighbour in a fixed order wins, so changing either order changes the
      // shape of the hull.
      if (isDownPreference)
      {
        return SelectNextNeighbourDownPreference(updatedMatrix, analyzedRow, analizedColumn);
      }
      else
      {
        return SelectNextNeighbourUpPreference(updatedMatrix, analyzedRow, analizedColumn);
      }
    }

    /// <summary>
    /// Finds coordinates of the bottom right valid point. Is used to detect the end of iteration.
    /// </summary>
    /// <param name="pts"></param>
    /// <returns></returns>
    private static (int, int) GetLastBottomRightValidPtCoordinates(Point3d[,] pts)
    {
      // Only row 0 is scanned. The result is (0, last valid column), or column 0 when no cell at
      // column 1 or beyond is valid.
      Point3d[] lasrRow = pts.GetRow(0);
      int lastIndex = 0;
      for (int i = lasrRow.Length - 1; i > 0; i--)
      {
        if (pts[0, i].IsValid) 
        { 
          lastIndex = i;
          break; 
        };
      }
      return (0, lastIndex);
    }

    /// <summary>
    /// Selects next valid coordinates according to current position and preference to go down.
    /// </summary>
    /// <param name="points"></param>
    /// <param name="row"></param>
    /// <param name="col"></param>
    /// <returns></returns>
    private static (int, int) SelectNextNeighbourDownPreference(Point3d[,] points, int row, int col)
    {
      int colsCount = points.GetColumnsCount();
      int rowsCount = points.GetRowsCount();

      // Left
      if (col - 1 >= 0 && points[row, col - 1].IsValid) { return (row, col - 1); }

      // Up
      if (row - 1 >= 0 && points[row - 1, col].IsValid) { return (row - 1, col); }

      // Right
      if (col + 1 <= colsCount - 1 && points[row, col + 1].IsValid) { return (row, col + 1); }

      // Down
      if (row + 1 <= rowsCount - 1 && points[row + 1, col].IsValid) { return (row + 1, col); }

      // Return invalid
      return (-1, -1);
    }

    /// <summary>
    /// Selects next valid coordinates according to current position and preference to go up.
    /// </summary>
    /// <param name="points"></param>
    /// <param name="row"></param>
    /// <param name="col"></param>
    /// <returns></returns>
    private static (int, int) SelectNextNeighbourUpPreference(Point3d[,] points, int row, int col)
    {
      int colsCount = points.GetColumnsCount();
      int rowsCount = points.GetRowsCount();

      // Right
      if (col + 1 <= colsCount - 1 && points[row, col + 1].IsValid) { return (row, col + 1); }

      // Down
      if (row + 1 <= rowsCount - 1 && points[row + 1, col].IsValid) { return (row + 1, col); }

      // Left
      if (col - 1 >= 0 && points[row, col - 1].IsValid) { return (row, col - 1); }

      // Up
      if (row - 1 >= 0 && points[row - 1, col].IsValid) { return (row - 1, col); }

      // Return invalid
      return (-1, -1);
    }

    /// <summary>
    /// Count's how many valid neighbours does current point have?
    /// </summary>
    /// <param name="points"></param>
    /// <param name="row"></param>
    /// <param name="col"></param>
    /// <returns></returns>
    private static int ValidNeumannNeighboursCount(Point3d[,] points, int row, int col)
    {
      int colsCount = points.GetColumnsCount();
      int rowsCount = points.GetRowsCount();

      int count = 0;

      // Left
      if (col - 1 >= 0 && points[row, col - 1].IsValid) { count++; }

      // Up
      if (row - 1 >= 0 && points[row - 1, col].IsValid) { count++; }

      // Right
      if (col + 1 <= colsCount - 1 && points[row, col + 1].IsValid) { count++; }

      // Down
      if (row + 1 <= rowsCount - 1 && points[row + 1, col].IsValid) { count++; }

      // The count ranges from 0 to 4 and counts only cells still valid in the given matrix.
      return count;
    }

    /// <summary>
    /// Determines if the current point is within a given point Neumann neighbourhood.
    /// </summary>
    /// <param name="row1"></param>
    /// <param name="col1"></param>
    /// <param name="row2"></param>
    /// <param name="col2"></param>
    /// <returns></returns>
    public static bool IsInNeumannNeighbourhood(int row1, int col1, int row2, int col2)
    {
      // Left
      if (col1 == col2 && Math.Abs(row1 - row2) == 1) { return true; }
      // Up
      if (row1 == row2 && Math.Abs(col1 - col2) == 1) { return true; }
      // Two cells match only when one index is equal and the other differs by exactly 1. The same
      // cell and diagonal cells do not match; for example, (2,3) matches (2,4) but not (3,4).
      return false;
    }

    /// <summary>
    /// Outer rows and columns that hold no valid point are cut off. The trailing scans stop at
    /// index 2, so endRow and endCol are at least 1.
    /// </summary>
    private static Point3d[,] TrimInvalidRowsAndColumns(Point3d[,] pts)
    {
      int colsCount = pts.GetColumnsCount();
      int rowsCount = pts.GetRowsCount();

      int startRow = 0;
      int startCol = 0;
      int endRow = rowsCount - 1;
      int endCol = colsCount - 1;


      for (int i = 0; i < colsCount; i++)
      {
        bool hasValidPointInColumn = pts.GetColumn<Point3d>(i).Any(pt => pt.IsValid);
        if (hasValidPointInColumn) { break; }
        startCol = i + 1;
      }

      // Example: with 5 columns and valid points only in column 1, startCol is 1 and endCol is 1.
      for (int i = colsCount - 1; i > 1; i--)
      {
        bool hasValidPointInColumn = pts.GetColumn<Point3d>(i).Any(pt => pt.IsValid);
        if (hasValidPointInColumn) { break; }
        endCol = i - 1;
      }

      for (int j = 0; j < rowsCount; j++)
      {
        bool hasValidPointInRow = pts.GetRow<Point3d>(j).Any(pt => pt.IsValid);
        if (hasValidPointInRow) { break; }
        startRow = j + 1;
      }

      for (int j = rowsCount - 1; j > 1; j--)
      {
        bool hasValidPointInRow = pts.GetRow<Point3d>(j).Any(pt => pt.IsValid);
        if (hasValidPointInRow) { break; }
        endRow = j - 1;
      }

      return pts.Trim(startRow, startCol, endRow, endCol);
    }
  }
}
