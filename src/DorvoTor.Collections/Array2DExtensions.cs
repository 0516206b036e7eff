/*
 * Extension methods for rectangular two-dimensional arrays, where dimension 0 is treated as rows
 * and dimension 1 as columns. The mirror methods rearrange cells in place. The rotations and Trim
 * build new arrays, except that Trim hands back the input itself when the requested window covers
 * the whole array. CopyTo writes a smaller array into a block of a larger one. Iterate walks cells
 * with their coordinates, ToBooleanMatrix converts int cells to flags, and GetRowsCount and
 * GetColumnsCount supply the sizes that Trim and CopyTo check against.
 */
using System;
using System.Collections.Generic;

namespace DorvoTor.Collections
{
    public static class Array2DExtensions
    {
        /// <summary>
        /// Reverses every row in place by swapping column c with column columns-1-c.
        /// </summary>
        public static void MirrorHorizontal<T>(this T[,] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException(nameof(array), "Input array cannot be null.");
            }

            int rows = array.GetLength(0);
            int columns = array.GetLength(1);

            for (int row = 0; row < rows; row++)
            {
                // Stopping at columns/2 swaps each pair once; with 5 columns it swaps (0,4) and
                // (1,3) and leaves the middle column 2 untouched.
                for (int col = 0; col < columns / 2; col++)
                {
                    (array[row, columns - 1 - col], array[row, col]) = (array[row, col], array[row, columns - 1 - col]);
                }
            }
        }

        /// <summary>
        /// Reverses the order of rows in place by swapping row r with row rows-1-r; for an odd row
        /// count the middle row stays put.
        /// </summary>
        public static void MirrorVertically<T>(this T[,] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException(nameof(array), "Input array cannot be null.");
            }

            int rows = array.GetLength(0);
            int columns = array.GetLength(1);

            for (int row = 0; row < rows / 2; row++)
            {
                for (int col = 0; col < columns; col++)
                {
                    (array[rows - 1 - row, col], array[row, col]) = (array[row, col], array[rows - 1 - row, col]);
                }
            }
        }

        /// <summary>
        /// Returns the inclusive window from (fromRow, fromColumn) to (toRow, toColumn); fromRow 1
        /// and toRow 3 gives 3 rows.
        /// </summary>
        public static T[,] Trim<T>(this T[,] array2d, int fromRow, int fromColumn, 
            int toRow, int toColumn)
        {
            int rowsCount = toRow - fromRow + 1;
            int columnsCount = toColumn - fromColumn + 1;

            // A 'to' index before its 'from' index makes a count of zero or less, which is
            // rejected here.
            if (columnsCount <= 0 || rowsCount <= 0)
            {
                throw new InvalidOperationException("Impossible array trim operation - invalid parameteres");
            }

            int originalRows = array2d.GetRowsCount();
            if (rowsCount > originalRows)
            {
                throw new InvalidOperationException("Array trim new rows count can NOT be larger than rows count of the array to trim from");
            }

            int originalColumns = array2d.GetColumnsCount();
            if (columnsCount > originalColumns)
            {
                throw new InvalidOperationException("Array trim new columns count can NOT be larger than columns count of the array to trim from");
            }

            // A window equal to the whole array returns the same instance, so writes to the result
            // also change the input.
            if(fromRow == 0 && fromColumn == 0 && toRow == originalRows-1 && toColumn == originalColumns-1)
            {
                return array2d;
            }

            T[,] newArray = new T[rowsCount, columnsCount];

            for (int r = 0; r < rowsCount; r++)
            {
                for (int c = 0; c < columnsCount; c++)
                {
                    newArray[r, c] = array2d[r + fromRow, c + fromColumn];
                }
            }
            return newArray;
        }

        /// <summary>
        /// Copies copiedArray into newArray with its top-left cell at (startRow, startColum); cells
        /// of newArray outside that block keep their values.
        /// </summary>
        public static void CopyTo<T>(this T[,] copiedArray, 
            T[,] newArray,
            int startRow, int startColum)
        {
            if (startRow < 0 || startColum < 0)
            {
                throw new InvalidOperationException("Start row and column must have positive values");
            }

            var rowsNewCount = newArray.GetRowsCount();
            var columnsNewCount = newArray.GetColumnsCount();
            int rowsCopiedCount = copiedArray.GetRowsCount();
            int columnsCopiedCount = copiedArray.GetColumnsCount();

            // The block must fit; copying 2 rows starting at row 3 needs newArray to have at least
            // 5 rows.
            if (rowsCopiedCount + startRow > rowsNewCount)
            {
                throw new InvalidOperationException("Array copy new rows count can NOT be smaller than rows count of the copied array plus fromRow");
            }

            if (columnsCopiedCount + startColum > columnsNewCount)
            {
                throw new InvalidOperationException("Array copy new columns count can NOT be smaller than columns count of the copied array plus fromColumn");
            }

            for (int r = 0; r < rowsNewCount; r++)
            {
                for (int c = 0; c < columnsNewCount; c++)
                {
                    // Every target cell is visited, but only those inside the copied block are
                    // written, offset back by the start position.
                    if (r >= startRow && c >= startColum && r < rowsCopiedCount + startRow && c < columnsCopiedCount + startColum)
                    {
                        newArray[r, c] = copiedArray[r - startRow, c - startColum];
                    }
                }
            }
        }

        /// <summary>
        /// Builds a columns-by-rows array where cell (r, c) lands at (columns-1-c, r), so the last
        /// column becomes the first row; in a 2x3 input, (0,2) moves to (0,0).
        /// </summary>
        public static T[,] RotateCounterclockwise<T>(this T[,] matrix)
        {
            if (matrix == null || matrix.Length == 0)
            {
                throw new ArgumentException("Empty or null matrix cannot be rotated.");
            }

            int rows = matrix.GetLength(0);
            int columns = matrix.GetLength(1);
            T[,] rotated = new T[columns, rows];

            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    rotated[columns - 1 - column, row] = matrix[row, column];
                }
            }
            return rotated;
        }

        /// <summary>
        /// Builds a columns-by-rows array where cell (r, c) lands at (c, rows-1-r), so the last row
        /// becomes the first column and the first column, read bottom to top, becomes the first
        /// row.
        /// </summary>
        public static T[,] RotateClockwise<T>(this T[,] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException(nameof(array), "Input array cannot be null.");
            }

            int rows = array.GetLength(0);
            int columns = array.GetLength(1);
            T[,] rotated = new T[columns, rows];

            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    rotated[column, rows - 1 - row] = array[row, column];
                }
            }
            return rotated;
        }

        /// <summary>
        /// Lazily yields cells in row-major order, reading each value only when it is reached, so
        /// changes made during enumeration show up in later items.
        /// </summary>
        public static IEnumerable<(int row, int column, T value)> Iterate<T>(this T[,] array)
        {
            for (int row = 0; row < array.GetLength(0); row++)
            {
                for (int column = 0; column < array.GetLength(1); column++)
                {
                    yield return (row, column, array[row, column]);
                }
            }
        }

        public static int GetRowsCount<T>(this T[,] matrix)
        {
            return matrix.GetLength(0);
        }

        public static int GetColumnsCount<T>(this T[,] matrix)
        {
            return matrix.GetLength(1);
        }

        /// <summary>
        /// Any non-zero value, negative ones included, becomes true; only 0 becomes false.
        /// </summary>
        public static bool[,] ToBooleanMatrix(this int[,] matrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }

            int rows = matrix.GetLength(0);
            int cols = matrix.GetLength(1);
            var boolMatrix = new bool[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    boolMatrix[i, j] = matrix[i, j] != 0;
                }
            }

            return boolMatrix;
        }
    }
}
