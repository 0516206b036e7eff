using System;
using System.Collections.Generic;
using System.Linq;
using DorvoTor.Common.Interfaces;

namespace DorvoTor.Collections
{
    /// <summary>
    /// Extension helpers for arrays, lists, sequences and doubles. The shift methods rotate in
    /// place, so items pushed off one end reappear at the other.
    /// </summary>
    public static class Generic
    {
        /// <summary>
        /// Shifts all items to the right by "count" number of spaces.
        /// </summary>
        public static void ShiftRight<T>(this T[] array, int count)
        {
            if (array == null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            // This check runs before the count checks, so arrays of zero or one element accept any
            // count, even a negative one.
            if (array.Length <= 1)
            {
                return; // No need to shift an array with zero or one element.
            }

            int length = array.Length;

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count), "Shift count cannot be negative.");
            }

            // Count is not reduced modulo the length. Only 0 to length is accepted, and both ends
            // leave the array unchanged.
            if (count > length)
            {
                throw new ArgumentOutOfRangeException(nameof(count), $"Shift count {count} exceeds array length {length}.");
            }

            // Past this point the rotation uses three in-place reversals and no extra array.
            // Example: [1,2,3,4,5] with count 2 becomes [5,4,3,2,1], then [4,5,3,2,1], then
            // [4,5,1,2,3].
            if (count == 0 || count == length)
            {
                return; // No need to shift if the count is zero or the full length of the array.
            }

            // Reverse the entire array
            Array.Reverse(array, 0, length);

            // Reverse the first 'count' elements (these will become the last 'count' elements after the full reverse)
            Array.Reverse(array, 0, count);

            // Reverse the remaining elements
            Array.Reverse(array, count, length - count);
        }

        /// <summary>
        /// Shifts all items to the left by "count" number of spaces.
        /// </summary>
        public static void ShiftLeft<T>(this T[] array, int count)
        {
            if (array == null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            if (array.Length <= 1)
            {
                return; // No need to shift an array with zero or one element.
            }

            int length = array.Length;

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count), "Shift count cannot be negative.");
            }

            if (count > length)
            {
                throw new ArgumentOutOfRangeException(nameof(count), $"Shift count {count} exceeds array length {length}.");
            }

            // The same three reversals are used, with the split at length - count. Example:
            // [1,2,3,4,5] with count 2 becomes [5,4,3,2,1], then [3,4,5,2,1], then [3,4,5,1,2].
            if (count == 0 || count == length)
            {
                return; // No need to shift if the count is zero or the full length of the array.
            }

            // Reverse the entire array
            Array.Reverse(array, 0, length);

            // Reverse the first 'length - count' elements (these will become the last 'length - count' elements after the full reverse)
            Array.Reverse(array, 0, length - count);

            // Reverse the remaining elements
            Array.Reverse(array, length - count, count);
        }

        /// <summary>
        /// Rotates left one step per iteration, and each RemoveAt(0) shifts the whole list, so the
        /// cost grows with shifts times Count. Shifts above Count wrap around, zero or negative
        /// shifts do nothing, and an empty list with a positive count throws.
        /// </summary>
        public static void ShiftLeft_OLD<T>(this List<T> list, int shifts)
        {
            for (int i = 0; i < shifts; i++)
            {
                T temp = list[0];
                list.RemoveAt(0);
                list.Add(temp);
            }
        }

        /// <summary>
        /// Same validation and three-reversal rotation as the array overload, done with
        /// List&lt;T&gt;.Reverse on ranges.
        /// </summary>
        public static void ShiftRight<T>(this List<T> list, int count)
        {
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            if (list.Count <= 1)
            {
                return; // No need to shift an array with zero or one element.
            }

            int length = list.Count;

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count), "Shift count cannot be negative.");
            }

            if (count > length)
            {
                throw new ArgumentOutOfRangeException(nameof(count), $"Shift count {count} exceeds list length {length}.");
            }

            if (count == 0 || count == length)
            {
                return; // No need to shift if the count is zero or the full length of the array.
            }

            // Reverse the entire array
            list.Reverse(0, length);

            // Reverse the first 'count' elements (these will become the last 'count' elements after the full reverse)
            list.Reverse(0, count);

            // Reverse the remaining elements
            list.Reverse(count, length - count);
        }

        /// <summary>
        /// Mirror of the list ShiftRight, with the split point at length - count.
        /// </summary>
        public static void ShiftLeft<T>(this List<T> list, int count)
        {
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            if (list.Count <= 1)
            {
                return; // No need to shift an array with zero or one element.
            }

            int length = list.Count;

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count), "Shift count cannot be negative.");
            }

            if (count > length)
            {
                throw new ArgumentOutOfRangeException(nameof(count), $"Shift count {count} exceeds list length {length}.");
            }

            if (count == 0 || count == length)
            {
                return; // No need to shift if the count is zero or the full length of the array.
            }

            // Reverse the entire array
            list.Reverse(0, length);

            // Reverse the first 'length - count' elements (these will become the last 'length - count' elements after the full reverse)
            list.Reverse(0, length - count);

            // Reverse the remaining elements
            list.Reverse(length - count, count);
        }

        /// <summary>
        /// The index counts items in enumeration order from zero, and the sequence is enumerated
        /// once.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> sequence, Action<int, T> action)
        {
            int index = 0;
            foreach (T item in sequence)
            {
                action(index, item);
                index++;
            }
        }

        public static IEnumerable<T> DeepCopy<T>(this IEnumerable<T> listToClone)
            where T : IDeepCopyable<T>
        {
            // Select is deferred, so nothing is copied until the result is enumerated, and each
            // enumeration makes a new set of copies.
            return listToClone.Select(item => item.DeepCopy());
        }

        public static List<T> DeepCopyToList<T>(this IList<T> listToClone)
            where T : IDeepCopyable<T>
        {
            // ToList makes the copies once, here.
            return listToClone.DeepCopy().ToList();
        }

        public static void Remove<T>(this List<T> list, IEnumerable<int> indexes)
        {
            // Removing from the highest index down keeps the lower indexes pointing at their
            // original items. A repeated index is removed twice, and the second call takes the
            // item that moved into that slot.
            List<int> sortedIndexes = indexes.OrderByDescending(i => i).ToList();
            for (int i = 0; i < sortedIndexes.Count; i++)
            {
                list.RemoveAt(sortedIndexes[i]);
            }
        }
                
        /// <summary>
        /// Maps numbers from one domain to another.
        /// The formula was taken from here: https://stackoverflow.com/questions/345187/math-mapping-numbers/345222#345222
        /// </summary>
        public static double Map(
            this double value, 
            double fromSource, double toSource,
            double fromTarget, double toTarget, 
            bool trimToDomain = false)
        {
            // Linear interpolation: value 5 mapped from [0,10] to [100,200] gives 150. Values
            // outside the source range map outside the target range unless trimmed, and equal
            // source bounds divide by zero.
            double mapped = ((value - fromSource) / (toSource - fromSource)) * (toTarget - fromTarget) + fromTarget;

            // Min and Max allow a reversed target range such as [200,100].
            if (trimToDomain)
            {
                if (mapped < Math.Min(fromTarget, toTarget))
                {
                    mapped = Math.Min(fromTarget, toTarget);
                }

                if (mapped > Math.Max(fromTarget, toTarget))
                {
                    mapped = Math.Max(fromTarget, toTarget);
                }
            }

            return mapped;
        }

        /// <summary>
        /// True both for null and for a list with no items.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this List<T> list)
        {
            return !(list is object && list.Any());
        }

        public static double TrimToNormalDomain(this double number)
        {
            // NaN is returned unchanged, since both comparisons are false for it.
            if (number < 0)
            {
                return 0;
            }

            if (number > 1)
            {
                return 1;
            }

            return number;
        }

        /// <summary>
        /// Given a number and a limit this function calculates what is the highest number divisable by the number
        /// that is inside the limit.
        /// </summary>
        public static double GetHighestDivisableNumberInALimit(double number, double limit)
        {
            if(number > limit)
            {
                throw new Exception("[GetHighestDivisableNumberInALimit] Number can not be higher than limit");
            }

            // Example: number 3 and limit 10 give Floor(3.33) = 3, so the result is 9.
            double division = Math.Floor(limit / number);
            return number * division;
        }
    }
}
