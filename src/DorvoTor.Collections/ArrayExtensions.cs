/*
 * Helpers that move data between one-dimensional and two-dimensional arrays: chunking an array,
 * copying out one row or column of a matrix, and flattening a matrix.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorvoTor.Collections
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Consecutive chunks of the given size, with a shorter last chunk; 7 items with size 3
        /// gives lengths 3, 3, 1.
        /// </summary>
        public static List<T[]> Split<T>(this T[] array, int size)
        {
            var result = new List<T[]>();
            for (int i = 0; i < array.Length; i += size)
            {
                var chunk = new T[Math.Min(size, array.Length - i)];
                Array.Copy(array, i, chunk, 0, chunk.Length);
                result.Add(chunk);
            }
            return result;
        }

        public static T[] GetRow<T>(this T[,] matrix, int rowIndex)
        {
            var columns = matrix.GetColumnsCount();
            var row = new T[columns];
            for (int i = 0; i < columns; i++)
            {
                row[i] = matrix[rowIndex, i];
            }
            return row;
        }

        public static T[] GetColumn<T>(this T[,] matrix, int columnIndex)
        {
            var rows = matrix.GetRowsCount();
            var column = new T[rows];
            for (int i = 0; i < rows; i++)
            {
                column[i] = matrix[i, columnIndex];
            }
            return column;
        }

        public static T[] To1DArray<T>(this T[,] matrix)
        {
            // Enumerating a multidimensional array runs in row-major order, so row 0 comes first,
            // then row 1.
            return matrix.Cast<T>().ToArray();
        }
    }
}
