/*
 * Subtracts one Rhino interval from another, normalises interval direction, and builds arrays of
 * identical intervals. Subtract works on ascending copies of both inputs. If the first input was
 * decreasing, it flips the resulting pieces back to match that direction.
 */
using Rhino.Geometry;

using System;
using System.Collections.Generic;
using System.Linq;

namespace DorvoTor.RhinoX.Extensions
{
    public static class IntervalExtensions
    {
        // https://stackoverflow.com/questions/33247874/subtract-range-from-range
        public static List<Interval> Substract(this Interval i1, Interval i2)
        {
            // Interval is a struct, so these swaps change only the local copies, not the caller's
            // values.
            bool isOrigAscending = i1.IsIncreasing;
            if (!i1.IsIncreasing) { i1.Swap(); }
            if (!i2.IsIncreasing) { i2.Swap(); }

            List<Interval> result = new List<Interval>();

            // The cases are tested in order. When i2 covers i1 completely, none of them match and
            // an empty list is returned, e.g. (30, 40) - (20, 50).
            if (i2.Max < i1.Min || i2.Min > i1.Max) // (23, 64) - (70, 80) = (23, 64)
            {
                result.Add(i1);
            }
            else if (i1.Min < i2.Min && i1.Max > i2.Max) // (23, 64) - (29, 34) = (23, 29) (34, 64)
            {
                result.Add(new Interval(i1.Min, i2.Min));
                result.Add(new Interval(i2.Max, i1.Max));
            }
            else if (i1.Min >= i2.Min && i1.Max > i2.Max) // (23, 64) - (14, 32) = (32, 64)
            {
                result.Add(new Interval(i2.Max, i1.Max));
            }
            else if (i1.Min < i2.Min && i1.Max <= i2.Max) // (23, 64) - (32, 72) = (23, 32)
            {
                result.Add(new Interval(i1.Min, i2.Min));
            }

            // For a decreasing input such as (64, 23) - (29, 34), the ascending pieces (23, 29)
            // (34, 64) become (64, 34) (29, 23).
            if (!isOrigAscending)
            {
                result.Reverse();
                for (int i = 0; i < result.Count; i++)
                {
                    result[i] = new Interval(result[i].T1, result[i].T0);
                }
            }

            return result;
        }

        public static void MakeAscending(this List<Interval> intervals)
        {
            for (int i = 0; i < intervals.Count; i++)
            {
                // The single-interval overload returns a modified copy, so each element must be
                // written back into the list.
                intervals[i] = intervals[i].MakeAscending();
            }
        }

        public static Interval MakeAscending(this Interval interval)
        {
            if (interval.IsDecreasing) { interval.Swap(); }
            return interval;
        }

        public static Interval[] Create(int count, int min, int max)
        {
            // The array holds count equal intervals; a count of zero gives an empty array.
            return Enumerable.Range(0, count).Select(o => new Interval(min, max)).ToArray();
        }
    }
}
