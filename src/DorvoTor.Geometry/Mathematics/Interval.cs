/*
 * A value range from From to To that may run in either direction, with NaN ends marking an invalid
 * one; it can be reversed, and a set of ranges can be sorted and merged into disjoint spans.
 */
namespace DorvoTor.Geometry.Mathematics;

public struct Interval
{
    public double From { get; set; }
    public double To { get; set; }
    public static Interval Invalid => new (double.NaN, double.NaN);

    public Interval(double from, double to)
    {
        // Equal ends are refused, so a constructed interval never has zero length;
        // default(Interval) skips this check and holds 0 to 0.
        if(from == to)
        {
            throw new ArgumentException("From and to can not be equal");
        }
        From = from;
        To = to;
    }

    public readonly bool IsValid()
    {
        return !(double.IsNaN(From) || double.IsNaN(To));
    }

    public readonly bool IsAscending()
    {
        return From < To;
    }

    public readonly Interval Inverse()
    {
        return new Interval(To, From);
    }

    /// <summary>
    /// Merges overlapping intervals.
    /// </summary>
    /// <param name="intervals">Intervals to merge.</param>
    /// <returns>An enumerable of the merged intervals.</returns>
    public static IEnumerable<Interval> MergeOverlapping(IEnumerable<Interval> intervals)
    {
        if (intervals == null)
        {
            yield break;
        }

        // Sorting by From lets one pass merge everything: (3,5),(1,4) sorts to (1,4),(3,5) and
        // yields (1,5).
        List<Interval> intervalList = intervals.OrderBy(i => i.From).ToList();
        if (intervalList.Count == 0)
        {
            yield break;
        }

        Interval current = intervalList[0];

        foreach (var next in intervalList.Skip(1))
        {
            // Touching ends also merge, so (1,2),(2,3) gives (1,3); current is a struct copy, so
            // widening it leaves the list untouched.
            if (next.From <= current.To)
            {
                // Merge the intervals
                current.To = Math.Max(current.To, next.To);
            }
            else
            {
                // yield the current interval and start a new one
                yield return current;
                current = next;
            }
        }

        // Yield the last interval.
        yield return current;
    }
}
