using Clipper2Lib;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Offsets;

/// <summary>
/// Extension methods that offset polylines through Clipper2's floating-point InflatePaths.
/// </summary>
public static class Polyline2DOffsets
{
    /// <summary>
    /// Offsets a Polyline2D by a given distance.
    /// </summary>
    /// <param name="polyline2d">The Polyline2D to offset.</param>
    /// <param name="distance">The offset distance.</param>
    /// <param name="joinType">The type of joint to use.</param>
    /// <param name="endType">The type of end caps.</param>
    /// <param name="precision">The number of digits after the decimal.</param>
    /// <param name="mitterLimit">The mitter limit.</param>
    /// <returns>An offset Polyline2D objects.</returns>
    public static Polyline2D[] Inflate(this Polyline2D polyline2d, double distance, JoinType joinType, EndType endType, int precision = 2, int mitterLimit = 10)
    {
        // A zero distance skips Clipper and returns the input instance itself, not a copy, wrapped
        // in a one-element array.
        if (distance == 0)
        {
            return new Polyline2D[1] { polyline2d };
        }
        else
        {
            var pathsD = new PathsD();
            pathsD.Add(polyline2d.ToPathD());

            // Clipper takes the miter limit before the precision, the reverse of this method's
            // parameter order. One input can yield several output paths or none.
            PathsD offset = Clipper.InflatePaths(pathsD,
                distance,
                joinType,
                endType,
                mitterLimit,
                precision);

            var result = offset?.Select(o => o.ToPolyline2D()).ToArray();

            // Close the loop
            if(result != null && polyline2d.IsClosed)
            {
                // Clipper paths have no repeated end point, so each non-empty result of a closed
                // input gets its first point appended to close it.
                foreach (Polyline2D polyline in result)
                {
                    // Empty results are skipped because Points[0] would be out of range.
                    if (polyline.Points.Count != 0)
                    {
                        polyline.Points.Add(polyline.Points[0]);
                    }
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Offsets a Polyline2D by a given distance.
    /// </summary>
    /// <param name="polylines">The Polyline2Ds to offset.</param>
    /// <param name="distance">The offset distance.</param>
    /// <param name="joinType">The type of joint to use.</param>
    /// <param name="endType">The type of end caps.</param>
    /// <param name="precision">The number of digits after the decimal.</param>
    /// <param name="mitterLimit">The mitter limit.</param>
    /// <returns>An offset Polyline2D objects.</returns>
    public static IEnumerable<Polyline2D> Inflate(this IEnumerable<Polyline2D> polylines, double distance, JoinType joinType, EndType endType, int precision = 2, int mitterLimit = 10)
    {
        var pathsD = new PathsD();
        pathsD.AddRange(polylines.Select(o => o.ToPathD()));

        PathsD offset = Clipper.InflatePaths(pathsD,
            distance,
            joinType,
            endType,
            mitterLimit,
            precision);

        // Results are closed only when every input is closed, so one open input leaves all results
        // open. An empty input sequence counts as all closed.
        var isClosed = polylines.All(o => o.IsClosed);
        // Select is deferred, so the conversion runs again on each enumeration of the result.
        return offset?.Select(o => isClosed ? o.ToPolyline2D().MakeClosed() : o.ToPolyline2D());
    }
}
